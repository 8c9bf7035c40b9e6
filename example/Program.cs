// Plays the host app's part: each argument is the serial of a device, with one camera, on the
// stand-in camera account. Adds the module, lists the devices and opens the first one's live view.
using System;
using Android.OS;
using Shared;
using Sdk = Com.Renveto.ON.CommonList;

var activity = new BaseActivity { PhoneStateGranted = true };
Application.Activity = activity;
foreach (string serial in args)
{
    Sdk.Devices.Add(new Com.Renveto.ON.DeviceInfo
    {
        DeviceName = "Camera " + serial,
        DeviceSerial = serial,
        DeviceNum = Sdk.Devices.Count,
        DeviceCameraInfoList = new IParcelable[] { new Bundle() },
        DeviceCameraInfoListSize = 1,
        RealObject = new Bundle()
    });
}

EZMonitor.CommonList.AddEzvizMonitor();
EZMonitor.DeviceInfo[] devices = EZMonitor.CommonList.GetDeviceList(0, 20);
foreach (EZMonitor.DeviceInfo device in devices)
{
    Console.WriteLine($"device {device.DeviceNum}: {device.DeviceName} ({device.DeviceSerial}), {device.DeviceCameraInfoListSize} camera(s)");
}

if (devices.Length > 0)
{
    EZMonitor.CommonList.Play(devices[0].RealObject);
    for (int waited = 0; activity.StartedIntents.Length == 0 && waited < 5000; waited += 50)
    {
        System.Threading.Thread.Sleep(50);
    }
}

foreach (Android.Content.Intent intent in activity.StartedIntents)
{
    Console.WriteLine($"opened {intent.Component.ClassName} with {string.Join(", ", intent.Extras.KeySet())}");
}
