/*
 * Tests each job of the EZMonitor module through its CommonList, checking the effects on the SDK's
 * CommonList, the Shared activity and the app's files. The constructor gives each test a fresh
 * copy of all static state. That covers the file root, the current activity, the SDK context,
 * callbacks, resource map, devices and sign-in flag, the module's scenes and handlers, and its
 * private init flag. Opened screens are read from activity.StartedIntents. CameraList and Setting
 * are checked right after the call. Play, PlayBackVideo and MonitorPushMessage are checked through
 * WaitForScreens. Dispose deletes the test's folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.Content;
using Android.OS;
using Newtonsoft.Json.Linq;
using Shared;
using Shared.IO;
using Xunit;
using Sdk = Com.Renveto.ON.CommonList;

namespace EZMonitor.Tests
{
    /// <summary>
    /// One test a job of ../shared/JOBS.md, through EZMonitor.CommonList as the host app calls it.
    /// The module's state is static, so each test starts from a new process's state.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Permission is granted by default so that AddEzvizMonitor gets past its phone-state
        /// prompt unless a test sets otherwise.
        /// </summary>
        private readonly BaseActivity activity = new BaseActivity { PhoneStateGranted = true };

        public JobTests()
        {
            // A new folder per test keeps a scene file written by one test from being read by
            // another.
            FileUtils.Root = Path.Combine(Path.GetTempPath(), "ezmonitor-tests-" + Guid.NewGuid());
            Application.Activity = activity;
            // Clearing Context lets Assert.Same(activity, Sdk.Context) prove that AddEzvizMonitor
            // set it.
            Sdk.InitSDK(null);
            Sdk.ICommons = null;
            // Empty maps and lists let the counts in each test start from zero.
            Sdk.HashMap.Clear();
            Sdk.Devices.Clear();
            Sdk.IsLoggedIn = false;
            CommonList.MonitorScenePathList.Clear();
            CommonList.MonitorInfoChanged = null;
            CommonList.EditorAction = null;
            CommonList.ControlMonitorSceneAction = null;
            // isInit is private and static on the type named Monitor. Setting it back to false
            // makes the next AddEzvizMonitor run its one-time setup again, as in a new process.
            typeof(CommonList).Assembly.GetType("Monitor")
                .GetField("isInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        public void Dispose()
        {
            // The folder exists only if a test wrote a file, because WriteFileByBytes creates it
            // and ReadFile does not.
            if (Directory.Exists(FileUtils.Root))
            {
                Directory.Delete(FileUtils.Root, true);
            }
        }

        /// <summary>
        /// DeviceNum is the list position at the time of adding, for example 0 for the first
        /// device. Each camera and the RealObject are new Bundles, so Assert.Same can tell which
        /// one a screen received.
        /// </summary>
        private static Com.Renveto.ON.DeviceInfo AddDevice(string serial, int cameras = 1)
        {
            var device = new Com.Renveto.ON.DeviceInfo
            {
                DeviceName = "Camera " + serial,
                DeviceSerial = serial,
                DeviceNum = Sdk.Devices.Count,
                DeviceCameraInfoList = Enumerable.Range(0, cameras).Select(i => (IParcelable)new Bundle()).ToList(),
                DeviceCameraInfoListSize = cameras,
                RealObject = new Bundle()
            };
            Sdk.Devices.Add(device);
            return device;
        }

        /// <summary>
        /// Waits, at most five seconds, for count screens to open, then a little longer so that
        /// one more would be seen.
        /// </summary>
        private Intent[] WaitForScreens(int count)
        {
            // The deadline bounds a screen that never opens to about five seconds.
            var deadline = DateTime.UtcNow.AddSeconds(5);
            while (activity.StartedIntents.Length < count && DateTime.UtcNow < deadline)
            {
                System.Threading.Thread.Sleep(20);
            }
            // The extra pause lets a screen that opens after the expected ones be seen, so
            // Assert.Single and exact counts can fail on it.
            System.Threading.Thread.Sleep(300);
            return activity.StartedIntents;
        }

        [Fact]
        public void AddEzvizMonitor_InitsOnceWhenPermittedThenSignsIn()
        {
            // First call has no current activity and the second has the prompt refused. Neither
            // may fill resource ids or sign in.
            Application.Activity = null;
            CommonList.AddEzvizMonitor();
            activity.PhoneStateGranted = false;
            Application.Activity = activity;
            CommonList.AddEzvizMonitor();
            Assert.Empty(Sdk.HashMap);
            Assert.False(Sdk.IsLoggedIn);

            // The stored scene has only two of the seven fields, so reading must accept partial
            // objects.
            FileUtils.WriteFileByBytes("EZVIZ_SceneLists", Encoding.UTF8.GetBytes("[{\"Id\":\"7\",\"Remark\":\"door\"}]"));
            activity.PhoneStateGranted = true;
            CommonList.AddEzvizMonitor();

            Assert.Same(activity, Sdk.Context);
            Assert.Same(activity, Sdk.ICommons);
            // One HashMap entry is expected for every field of every nested kind of Resource,
            // keyed as "R.kind.name". For example, Resource.Layout.aaa_my_image_button is keyed
            // "R.layout.aaa_my_image_button".
            int ids = typeof(Resource).GetNestedTypes().Sum(kind => kind.GetFields().Length);
            Assert.Equal(ids, Sdk.HashMap.Count);
            Assert.Equal(Resource.Layout.aaa_my_image_button, Sdk.HashMap["R.layout.aaa_my_image_button"]);
            Assert.Equal(2130771968, Sdk.HashMap["R.anim.button_shake"]);
            Assert.Equal(Resource.Attribute.backButton, Sdk.HashMap["R.attr.backButton"]);
            Assert.Equal(Resource.Dimension.activity_vertical_margin, Sdk.HashMap["R.dimen.activity_vertical_margin"]);
            Assert.Same(Resource.Styleable.TitleBar, Sdk.HashMap["R.styleable.TitleBar"]);
            // The module's scene list and the SDK's hold the very same object.
            var scene = Assert.Single(CommonList.MonitorScenePathList);
            Assert.Same(scene, Assert.Single(Sdk.MonitorScenePathList));
            Assert.Equal(("7", "door"), (scene.Id, scene.Remark));
            Assert.True(Sdk.IsLoggedIn);

            // With isInit already set, a second call adds no ids and no second scene.
            CommonList.AddEzvizMonitor();
            Assert.Equal(ids, Sdk.HashMap.Count);
            Assert.Single(Sdk.MonitorScenePathList);
        }

        /// <summary>
        /// A missing file and a file holding the JSON literal null both leave no scenes but still
        /// sign in.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("null")]
        public void AddEzvizMonitor_MissingOrNullSceneFile_LeavesNoScenes(string stored)
        {
            if (stored != null)
            {
                FileUtils.WriteFileByBytes("EZVIZ_SceneLists", Encoding.UTF8.GetBytes(stored));
            }
            CommonList.AddEzvizMonitor();
            Assert.Empty(CommonList.MonitorScenePathList);
            Assert.Empty(Sdk.MonitorScenePathList);
            Assert.True(Sdk.IsLoggedIn);
        }

        [Fact]
        public void HostEvents_ReachTheHandlersSetWhenTheyFire()
        {
            // Events fired before any handler is set must not throw.
            CommonList.AddEzvizMonitor();
            var data = new Com.Renveto.ON.MonitorData();
            Sdk.ICommons.MonitorInfoChanged(null);
            Sdk.ICommons.MonitorSceneData(data);

            var seen = new List<object>();
            // The handlers are set after AddEzvizMonitor, so they must be looked up when each
            // event fires, not captured at init.
            CommonList.MonitorInfoChanged = () => seen.Add("changed");
            CommonList.EditorAction = d => seen.Add(d);
            CommonList.ControlMonitorSceneAction = d => seen.Add(d);
            Sdk.ICommons.MonitorInfoChanged(null);
            Sdk.ICommons.MonitorSceneData(data);
            Sdk.ICommons.ControlMonitorScene(data);

            // Only the three events fired after the handlers were set are counted.
            // MonitorSceneData reaches EditorAction.
            Assert.Equal(new object[] { "changed", data, data }, seen);
        }

        [Fact]
        public void MonitorScenePathList_ChangesTheSdkListIndexForIndex()
        {
            // Scenes have ids 0, 1 and 2. Removing index 1 must leave 0 then 2 in the SDK list, in
            // that order.
            var scenes = Enumerable.Range(0, 3).Select(i => new Com.Renveto.ON.MonitorData { Id = i.ToString() }).ToArray();
            foreach (var scene in scenes)
            {
                CommonList.MonitorScenePathList.Add(scene);
            }
            CommonList.MonitorScenePathList.RemoveAt(1);
            Assert.Equal(new[] { scenes[0], scenes[2] }, Sdk.MonitorScenePathList.Cast<object>());

            CommonList.MonitorScenePathList.Clear();
            Assert.Empty(Sdk.MonitorScenePathList);
        }

        /// <summary>
        /// Save is expected to write a JSON array with one object per scene, its seven properties
        /// in this order.
        /// </summary>
        [Fact]
        public void Save_WritesSevenFieldsAScene_ThatALaterInitReadsBack()
        {
            CommonList.MonitorScenePathList.Add(new Com.Renveto.ON.MonitorData
            {
                Remark = "r", ControlType = "c", SelectedImagePath = "s", ImagePath = "i", FileName = "f", Type = "t", Id = "d"
            });
            CommonList.Save();

            var stored = JArray.Parse(Encoding.UTF8.GetString(FileUtils.ReadFile("EZVIZ_SceneLists")));
            Assert.Equal(new[] { "Remark", "ControlType", "SelectedImagePath", "ImagePath", "FileName", "Type", "Id" },
                ((JObject)Assert.Single(stored)).Properties().Select(p => p.Name));

            CommonList.MonitorScenePathList.Clear();
            // isInit was reset by the constructor, so this call is the first setup and reads the
            // file back.
            CommonList.AddEzvizMonitor();
            var scene = Assert.Single(CommonList.MonitorScenePathList);
            Assert.Equal(("r", "c", "s", "i", "f", "t", "d"),
                (scene.Remark, scene.ControlType, scene.SelectedImagePath, scene.ImagePath, scene.FileName, scene.Type, scene.Id));
        }

        [Fact]
        public void CameraList_StartsTheCameraListInANewTask()
        {
            // No wait is used, so CameraList must have opened its screen by the time it returns.
            CommonList.CameraList();
            var intent = Assert.Single(activity.StartedIntents);
            Assert.Equal("com.videogo.ui.cameralist.EZCameraListActivity", intent.Component.ClassName);
            Assert.Equal(ActivityFlags.NewTask, intent.Flags);
        }

        [Fact]
        public void Setting_HandsTheDeviceInABundle_AndRefusesANonParcelable()
        {
            var device = AddDevice("C1").RealObject;
            CommonList.Setting(device);
            var intent = Assert.Single(activity.StartedIntents);
            Assert.Equal("com.videogo.devicemgt.EZDeviceSettingActivity", intent.Component.ClassName);
            Assert.Same(device, ((Bundle)intent.Extras.Get("Bundle")).Get("com.videogo.EXTRA_DEVICE_INFO"));

            // A string is not IParcelable, so the cast inside Setting throws.
            Assert.Throws<InvalidCastException>(() => CommonList.Setting("C1"));
        }

        [Fact]
        public void Play_OpensTheCameraAtTheIndex_AndNothingWithoutOne()
        {
            // With two cameras, index 2 is out of range. GetCameraInfoFromDevice then gives null,
            // and Play must open nothing for it.
            var device = AddDevice("C1", 2);
            CommonList.Play(device.RealObject, 2);
            CommonList.Play(device.RealObject, 1);

            var intent = Assert.Single(WaitForScreens(1));
            Assert.Equal("com.videogo.ui.realplay.EZRealPlayActivity", intent.Component.ClassName);
            Assert.Same(device.DeviceCameraInfoList[1], intent.Extras.Get("com.videogo.EXTRA_CAMERA_INFO"));
            Assert.Same(device.RealObject, intent.Extras.Get("com.videogo.EXTRA_DEVICE_INFO"));
        }

        [Fact]
        public void PlayBackVideo_OpensTheRecordingsOfToday_AndNothingWithoutACamera()
        {
            var device = AddDevice("C1");
            long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // The one-camera device has no index 1, so only the index 0 call may open a screen.
            CommonList.PlayBackVideo(device.RealObject, 1);
            CommonList.PlayBackVideo(device.RealObject, 0);

            var intent = Assert.Single(WaitForScreens(1));
            Assert.Equal("com.videogo.remoteplayback.list.PlayBackListActivity", intent.Component.ClassName);
            // The query date must be taken during the call, between the two clock readings.
            Assert.InRange(((Java.Util.Date)intent.Extras.Get("queryDate")).Time, before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            Assert.Same(device.DeviceCameraInfoList[0], intent.Extras.Get("com.videogo.EXTRA_CAMERA_INFO"));
        }

        [Fact]
        public void MonitorPushMessage_OpensCameraZeroOfEachMatchAmongTheFirstTwenty()
        {
            // Devices 0 to 19 form the first page of twenty and include C1 twice. The last C1 is
            // at index 20, beyond it. F9 matches nothing.
            var matches = new[] { AddDevice("C1", 2), AddDevice("D2"), AddDevice("C1") };
            for (int i = 3; i < 20; i++)
            {
                AddDevice("E" + i);
            }
            AddDevice("C1");
            CommonList.MonitorPushMessage("1", "F9");
            CommonList.MonitorPushMessage("1", "C1");

            var cameras = WaitForScreens(2).Select(intent => intent.Extras.Get("com.videogo.EXTRA_CAMERA_INFO"));
            // A set is compared because the two screens may open in either order.
            Assert.Equal(new HashSet<object> { matches[0].DeviceCameraInfoList[0], matches[2].DeviceCameraInfoList[0] }, cameras.ToHashSet());
            Assert.Equal(2, activity.StartedIntents.Length);
        }

        [Fact]
        public void GetDeviceList_ReturnsTheAskedPageOfTheAccount()
        {
            // Twenty-five devices with a page size of 20 give page 0 with devices 0 to 19 and page
            // 1 with devices 20 to 24.
            var devices = Enumerable.Range(0, 25).Select(i => AddDevice("S" + i)).ToArray();

            var first = CommonList.GetDeviceList(0, 20);
            Assert.Equal(devices.Take(20).Select(d => d.DeviceSerial), first.Select(d => d.DeviceSerial));
            var last = CommonList.GetDeviceList(1, 20);
            Assert.Equal(devices.Skip(20).Select(d => d.DeviceSerial), last.Select(d => d.DeviceSerial));

            // last[4] is the 25th device. Its list and RealObject must be passed on by reference.
            var device = last[4];
            Assert.Equal((devices[24].DeviceName, devices[24].DeviceNum, devices[24].DeviceCameraInfoListSize),
                (device.DeviceName, device.DeviceNum, device.DeviceCameraInfoListSize));
            Assert.Same(devices[24].DeviceCameraInfoList, device.DeviceCameraInfoList);
            Assert.Same(devices[24].RealObject, device.RealObject);
        }
    }
}
