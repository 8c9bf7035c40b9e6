/*
 * Wraps the bound camera library's static CommonList so callers work with local types. Device
 * lists are copied into local DeviceInfo objects, and play, playback and settings requests build
 * Intents that name library activities by class string, then start them from Application.Activity.
 * Scene entries are mirrored into the bound list through MyList. Play, PlayBackVideo and
 * MonitorPushMessage do their work on a thread-pool task after a 500 ms pause, so they return
 * before any activity starts. Save serializes the bound scene list rather than the local one, so
 * both lists must be kept in step by changing them only through MyList.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.OS;
using Com.Renveto.ON;
using Newtonsoft.Json;
using Shared;
using Shared.IO;


namespace EZMonitor
{
    /// <summary>
    /// Entry points for the camera module; each forwards to the bound Com.Renveto.ON.CommonList or
    /// starts one of its activities.
    /// </summary>
    public static class CommonList
    {
        /// <summary>
        /// Constructing this MyList clears the bound library's scene list, so static initialization
        /// of this class empties it. After that, Add, RemoveAt and Clear on this field are mirrored
        /// into the bound list at the same index.
        /// </summary>
        public static readonly MyList<Com.Renveto.ON.MonitorData> MonitorScenePathList
               = new MyList<Com.Renveto.ON.MonitorData>();

        /// <summary>
        /// Public delegate field, so assigning it with = replaces any handler set earlier.
        /// </summary>
        public static Action MonitorInfoChanged;

        public static Action<Com.Renveto.ON.MonitorData> ControlMonitorSceneAction;

        public static Action<Com.Renveto.ON.MonitorData> EditorAction;

        /// <summary>
        /// 增加萤石监控;
        /// </summary>
        public static void AddEzvizMonitor()
        {
            // Without a current activity there is nothing to ask for phone state, so the call does
            // nothing.
            if (Application.Activity == null) return;
            (Application.Activity as BaseActivity).SetPhoneState(obj =>
            {
                // The callback's flag decides whether setup goes ahead; on false, neither
                // initialization nor login runs.
                if (obj)
                {
                    // Initialization comes before login, and both run only inside this callback,
                    // so they happen after the phone-state request answers, not when
                    // AddEzvizMonitor returns.
                    Monitor.Init();
                    Com.Renveto.ON.CommonList.EzvizLogin();
                }
            });

        }

        public static void Save()
        {
            // Only these seven fields are copied, so only they reach the saved JSON; an empty
            // scene list is saved as an empty JSON array.
            List<Monitor.TempMonitorData> tempList = new List<Monitor.TempMonitorData>();
            foreach (Com.Renveto.ON.MonitorData monitorData in Com.Renveto.ON.CommonList.MonitorScenePathList)
            {
                tempList.Add(new Monitor.TempMonitorData()
                {
                    ControlType = monitorData.ControlType,
                    FileName = monitorData.FileName,
                    Id = monitorData.Id,
                    ImagePath = monitorData.ImagePath,
                    Remark = monitorData.Remark,
                    SelectedImagePath = monitorData.SelectedImagePath,
                    Type = monitorData.Type
                });

            }

            // The JSON text is encoded as UTF-8 bytes and handed to FileUtils under a fixed file
            // name.
            FileUtils.WriteFileByBytes("EZVIZ_SceneLists", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(tempList)));
        }

        public static void CameraList()
        {
            Intent intent = new Intent();
            intent.SetClassName(Application.Activity, "com.videogo.ui.cameralist.EZCameraListActivity");
            // The NewTask flag lets Android place the camera list activity in a new task.
            intent.SetFlags(ActivityFlags.NewTask);
            Application.Activity.StartActivity(intent);
        }

        /// <summary>
        /// 设置，通过设备。
        /// </summary>
        /// <param name="realObject"></param>
        public static void Setting(object realObject)
        {
            Intent intent = new Intent();
            intent.SetClassName(Application.Activity, "com.videogo.devicemgt.EZDeviceSettingActivity");
            Bundle bundle = new Bundle();
            // The device object must implement IParcelable; it travels inside a nested Bundle
            // stored under the extra key "Bundle", not as a direct extra.
            bundle.PutParcelable("com.videogo.EXTRA_DEVICE_INFO", (IParcelable)realObject);
            intent.PutExtra("Bundle", bundle);
            Application.Activity.StartActivity(intent);
        }

        public static void Play(object realObject, int index = 0)
        {
            // The work runs on a thread-pool task after a 500 ms pause, so Play returns at once,
            // and a null camera lookup ends silently without telling the caller.
            System.Threading.Tasks.Task.Run(() =>
            {
                System.Threading.Thread.Sleep(500);
                // index selects which camera of the device to look up; the default 0 asks for the
                // first one.
                IParcelable cameraInfo = Com.Renveto.ON.CommonList.GetCameraInfoFromDevice((IParcelable)realObject, index);
                if (cameraInfo == null) return;

                Intent intent = new Intent();
                intent.SetClassName(Application.Activity, "com.videogo.ui.realplay.EZRealPlayActivity");
                intent.PutExtra("com.videogo.EXTRA_CAMERA_INFO", cameraInfo);
                intent.PutExtra("com.videogo.EXTRA_DEVICE_INFO", (IParcelable)realObject);
                Application.Activity.StartActivity(intent);
            });
        }

        /// <summary>
        /// 监控推送消息;
        /// </summary>
        /// <param name="MonitorType"></param>
        /// <param name="ID"></param>
        public static void MonitorPushMessage(string MonitorType, string ID)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                System.Threading.Thread.Sleep(500);
                // Only page 0 of 20 devices is searched, so a device beyond the first 20 never
                // matches. Because this method pauses 500 ms and Play pauses another 500 ms,
                // playback starts about one second after the call.
                DeviceInfo[] deviceInfoList = GetDeviceList(0, 20);
                foreach (DeviceInfo deviceInfo in deviceInfoList)
                {
                    // Every device whose serial equals ID gets its own Play call.
                    if (ID == deviceInfo.DeviceSerial)
                    {
                        Play(deviceInfo.RealObject);
                    }
                }
            });
        }

        /// <summary>
        /// 录像;
        /// </summary>
        /// <param name="realObject"></param>
        /// <param name="camera_index"></param>
        public static void PlayBackVideo(object realObject, int camera_index = 0)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                System.Threading.Thread.Sleep(500);
                IParcelable cameraInfo = Com.Renveto.ON.CommonList.GetCameraInfoFromDevice((IParcelable)realObject, camera_index);
                if (cameraInfo == null) return;

                Intent intent = new Intent();
                intent.SetClassName(Application.Activity, "com.videogo.remoteplayback.list.PlayBackListActivity");
                // The bound library's Now value is cast to a Java serializable and passed as the
                // queryDate extra.
                intent.PutExtra("queryDate", (Java.IO.ISerializable)Com.Renveto.ON.CommonList.Now);
                intent.PutExtra("com.videogo.EXTRA_CAMERA_INFO", cameraInfo);
                Application.Activity.StartActivity(intent);
            });
        }

        /// <summary>
        /// 获取监控设备列表；
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        public static DeviceInfo[] GetDeviceList(int pageIndex, int pageSize)
        {
            Com.Renveto.ON.DeviceInfo[] deviceInfoList = Com.Renveto.ON.CommonList.GetDeviceList(pageIndex, pageSize);
            // The result has the same length as the bound page, so an empty page gives an empty
            // array. Each element is a new local DeviceInfo with six fields copied, including
            // RealObject, which Play and Setting later cast to IParcelable.
            DeviceInfo[] list = new DeviceInfo[deviceInfoList.Length];
            for (int i = 0; i < deviceInfoList.Length; i++)
            {
                list[i] = new DeviceInfo();
                list[i].DeviceName = deviceInfoList[i].DeviceName;
                list[i].DeviceSerial = deviceInfoList[i].DeviceSerial;
                list[i].DeviceNum = deviceInfoList[i].DeviceNum;
                list[i].DeviceCameraInfoList = deviceInfoList[i].DeviceCameraInfoList;
                list[i].DeviceCameraInfoListSize = deviceInfoList[i].DeviceCameraInfoListSize;
                list[i].RealObject = deviceInfoList[i].RealObject;

            }
            return list;
        }
    }

    /// <summary>
    /// Keeps the bound library's scene list in step with this one, with each mutating call applied
    /// to both at the same index. These methods hide List&lt;T&gt; members with new, so mirroring
    /// happens only through a MyList-typed reference. Calls made through List&lt;T&gt; or
    /// IList&lt;T&gt;, or other members such as Insert, change this list alone.
    /// </summary>
    public class MyList<T> : List<T>
    {
        public MyList()
        {
            Com.Renveto.ON.CommonList.MonitorScenePathList.Clear();
        }
        public new void Add(T t)
        {
            base.Add(t);
            Com.Renveto.ON.CommonList.MonitorScenePathList.Add(t);
        }
        public new void RemoveAt(int i)
        {
            base.RemoveAt(i);
            // Removing by the same index is correct only while both lists hold the same order; for
            // example, RemoveAt(1) on [a,b,c] leaves [a,c] in each.
            Com.Renveto.ON.CommonList.MonitorScenePathList.RemoveAt(i);
        }
        public new void Clear()
        {
            base.Clear();
            Com.Renveto.ON.CommonList.MonitorScenePathList.Clear();
        }
    }
    public static class Ezviz
    {
        public static void LibInit()
        {
        }
    }

}
