// Stand-in for the camera SDK binding Com.Renveto.ON, the camera vendor's SDK with its cloud
// account and sign-in (a server): the account's devices are a list that the caller fills, and
// sign-in only marks the account signed in.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Com.Renveto.ON
{
    /// <summary>
    /// A monitor scene of the host app.
    /// </summary>
    public class MonitorData
    {
        public string Remark { get; set; }

        public string ControlType { get; set; }

        public string SelectedImagePath { get; set; }

        public string ImagePath { get; set; }

        public string FileName { get; set; }

        public string Type { get; set; }

        public string Id { get; set; }
    }

    /// <summary>
    /// A device on the camera account; RealObject is the SDK's own device object.
    /// </summary>
    public class DeviceInfo
    {
        public string DeviceName { get; set; }

        public string DeviceSerial { get; set; }

        public int DeviceNum { get; set; }

        public IList<IParcelable> DeviceCameraInfoList { get; set; }

        public int DeviceCameraInfoListSize { get; set; }

        public object RealObject { get; set; }
    }

    /// <summary>
    /// The SDK's calls back into the host app.
    /// </summary>
    public interface ICommons
    {
        void MonitorInfoChanged(object obj);

        void MonitorSceneData(MonitorData data);

        void ControlMonitorScene(MonitorData data);
    }

    public static class CommonList
    {
        /// <summary>
        /// The context the SDK was started with.
        /// </summary>
        public static Context Context { get; private set; }

        public static ICommons ICommons { get; set; }

        /// <summary>
        /// Resource ids by their "R.kind.name" key; Add throws on a duplicate key.
        /// </summary>
        public static Dictionary<string, object> HashMap { get; } = new Dictionary<string, object>();

        public static IList MonitorScenePathList { get; } = new ArrayList();

        /// <summary>
        /// The devices on the camera account.
        /// </summary>
        public static List<DeviceInfo> Devices { get; } = new List<DeviceInfo>();

        public static bool IsLoggedIn { get; set; }

        public static Java.Util.Date Now
        {
            get { return new Java.Util.Date(); }
        }

        public static void InitSDK(Context context)
        {
            Context = context;
        }

        public static void EzvizLogin()
        {
            IsLoggedIn = true;
        }

        public static DeviceInfo[] GetDeviceList(int pageIndex, int pageSize)
        {
            return Devices.Skip(pageIndex * pageSize).Take(pageSize).ToArray();
        }

        /// <summary>
        /// The camera at index of the account's device whose RealObject is device, or null.
        /// </summary>
        public static IParcelable GetCameraInfoFromDevice(IParcelable device, int index)
        {
            DeviceInfo deviceInfo = Devices.FirstOrDefault(d => d.RealObject == device);
            if (deviceInfo == null || index < 0 || index >= deviceInfo.DeviceCameraInfoList.Count)
            {
                return null;
            }
            return deviceInfo.DeviceCameraInfoList[index];
        }
    }
}
