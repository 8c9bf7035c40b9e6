/*
 * Exposes the bound library's monitor scene type in this namespace without adding members.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace EZMonitor
{
    public class MonitorData : Com.Renveto.ON.MonitorData
    {
    }
}
