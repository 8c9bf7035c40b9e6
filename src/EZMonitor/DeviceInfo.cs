/*
 * Local subclass of the bound device-info type that adds no members of its own.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace EZMonitor
{
    public class DeviceInfo : Com.Renveto.ON.DeviceInfo
    {
    }
}
