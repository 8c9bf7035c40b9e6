// Stand-in for the host app's Shared framework: its current activity, the base of its activities
// with the phone-state permission prompt, and its file storage.
using System;
using System.IO;
using Android.App;
using Com.Renveto.ON;

namespace Shared
{
    public static class Application
    {
        /// <summary>
        /// The app's current activity.
        /// </summary>
        public static Activity Activity { get; set; }
    }

    /// <summary>
    /// The base of the app's activities; the SDK's callbacks raise its static actions.
    /// </summary>
    public class BaseActivity : Activity, ICommons
    {
        public static Action<object> MonitorInfoChangedAction;

        public static Action<MonitorData> MonitorSceneDataAction;

        public static Action<MonitorData> ControlMonitorSceneAction;

        /// <summary>
        /// The user's answer to the phone-state permission prompt; refused unless set.
        /// </summary>
        public bool PhoneStateGranted { get; set; }

        public void SetPhoneState(Action<bool> action)
        {
            action(PhoneStateGranted);
        }

        public void MonitorInfoChanged(object obj)
        {
            MonitorInfoChangedAction?.Invoke(obj);
        }

        public void MonitorSceneData(MonitorData data)
        {
            MonitorSceneDataAction?.Invoke(data);
        }

        public void ControlMonitorScene(MonitorData data)
        {
            ControlMonitorSceneAction?.Invoke(data);
        }
    }
}

namespace Shared.IO
{
    public static class FileUtils
    {
        /// <summary>
        /// The folder the app's files are kept in.
        /// </summary>
        public static string Root { get; set; } = AppContext.BaseDirectory;

        /// <summary>
        /// The file's bytes, or an empty array when it is missing.
        /// </summary>
        public static byte[] ReadFile(string name)
        {
            string path = Path.Combine(Root, name);
            return File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }

        public static void WriteFileByBytes(string name, byte[] bytes)
        {
            Directory.CreateDirectory(Root);
            File.WriteAllBytes(Path.Combine(Root, name), bytes);
        }
    }
}
