/*
 * Init runs one-time setup for the monitor module and stores its results in the shared
 * EZMonitor.CommonList state. It routes three BaseActivity callbacks to CommonList delegates and
 * starts the SDK with the current activity. It then fills CommonList.HashMap with every public
 * field of twelve Resource classes, and reloads MonitorScenePathList from a saved JSON file.
 * TempMonitorData receives that JSON, and each entry is copied field by field into a MonitorData.
 */
using System;
using System.Collections.Generic;
using Shared;
using Shared.IO;
using Newtonsoft.Json;
using System.Reflection;
using Com.Renveto.ON;

public static class Monitor
{
    /// <summary>
    /// Makes Init idempotent, so the HashMap loops and callback wiring run only once per process.
    /// </summary>
    static bool isInit;
    internal static void Init()
    {
        if (Monitor.isInit)
        { return; }

        // The flag is set before any work, so if a later step throws, further calls still return
        // early and do not retry.
        Monitor.isInit = true;

        // Each lambda reads the CommonList delegate when it fires, so handlers assigned after Init
        // are still reached, and events are dropped while no handler is set; the obj argument is
        // ignored.
        BaseActivity.MonitorInfoChangedAction = (obj) =>
        {
            EZMonitor.CommonList.MonitorInfoChanged?.Invoke();
        };

        BaseActivity.MonitorSceneDataAction = (data) =>
        {
            EZMonitor.CommonList.EditorAction?.Invoke(data);
        };

        BaseActivity.ControlMonitorSceneAction = (data) =>
        {
            EZMonitor.CommonList.ControlMonitorSceneAction?.Invoke(data);
        };

        CommonList.InitSDK(Shared.Application.Activity);
        // The as cast yields null when the activity is not a BaseActivity.
        CommonList.ICommons = Shared.Application.Activity as BaseActivity;

        // Each loop keys a field value by prefix plus field name, for example a Layout field named
        // main becomes "R.layout.main"; the loops differ only in the class and the prefix.
        foreach (FieldInfo field in typeof(EZMonitor.Resource.Layout).GetFields())
        {
            CommonList.HashMap.Add("R.layout." + field.Name, field.GetValue(field.Name));
        }

        foreach (FieldInfo field in typeof(EZMonitor.Resource.Animation).GetFields())
        {
            CommonList.HashMap.Add("R.anim." + field.Name, field.GetValue(field.Name));
        }

        foreach (FieldInfo field in typeof(EZMonitor.Resource.Attribute).GetFields())
        {
            CommonList.HashMap.Add("R.attr." + field.Name, field.GetValue(field.Name));
        }

        foreach (FieldInfo field in typeof(EZMonitor.Resource.Color).GetFields())
        {
            CommonList.HashMap.Add("R.color." + field.Name, field.GetValue(field.Name));
        }

        foreach (FieldInfo field in typeof(EZMonitor.Resource.Dimension).GetFields())
        {
            CommonList.HashMap.Add("R.dimen." + field.Name, field.GetValue(field.Name));
        }

        foreach (FieldInfo field in typeof(EZMonitor.Resource.Drawable).GetFields())
        {
            CommonList.HashMap.Add("R.drawable." + field.Name, field.GetValue(field.Name));
        }

        foreach (FieldInfo field in typeof(EZMonitor.Resource.Id).GetFields())
        {
            CommonList.HashMap.Add("R.id." + field.Name, field.GetValue(field.Name));
        }

        foreach (FieldInfo field in typeof(EZMonitor.Resource.Mipmap).GetFields())
        {
            CommonList.HashMap.Add("R.mipmap." + field.Name, field.GetValue(field.Name));
        }

        foreach (FieldInfo field in typeof(EZMonitor.Resource.Raw).GetFields())
        {
            CommonList.HashMap.Add("R.raw." + field.Name, field.GetValue(field.Name));
        }

        foreach (FieldInfo field in typeof(EZMonitor.Resource.String).GetFields())
        {
            CommonList.HashMap.Add("R.string." + field.Name, field.GetValue(field.Name));
        }

        foreach (FieldInfo field in typeof(EZMonitor.Resource.Style).GetFields())
        {
            CommonList.HashMap.Add("R.style." + field.Name, field.GetValue(field.Name));
        }

        foreach (FieldInfo field in typeof(EZMonitor.Resource.Styleable).GetFields())
        {
            CommonList.HashMap.Add("R.styleable." + field.Name, field.GetValue(field.Name));
        }

        // Clearing first means the list holds only what the file lists, not earlier entries.
        CommonList.MonitorScenePathList.Clear();
        var str = System.Text.Encoding.UTF8.GetString(FileUtils.ReadFile("EZVIZ_SceneLists"));

        // An empty file leaves the list empty.
        if (str != null && str != "")
        {
            // Newtonsoft returns null for JSON "null", which the check below skips.
            var list = JsonConvert.DeserializeObject<List<TempMonitorData>>(str);

            if (list != null)
            {
                foreach (var item in list)
                {
                    EZMonitor.CommonList.MonitorScenePathList.Add(new MonitorData()
                    {
                        ControlType = item.ControlType,
                        FileName = item.FileName,
                        Id = item.Id,
                        ImagePath = item.ImagePath,
                        Remark = item.Remark,
                        SelectedImagePath = item.SelectedImagePath,
                        Type = item.Type
                    });
                }
            }
        }
    }

    /// <summary>
    /// Public string fields let Newtonsoft fill them by matching JSON property names.
    /// </summary>
    internal class TempMonitorData {
        public string Remark;

        public string ControlType;

        public string SelectedImagePath;

        public string ImagePath;

        public string FileName;

        public string Type;

        public string Id;
    }
}
