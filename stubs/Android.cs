// Stand-in for the Android OS and the Java runtime (a device): only the members that the module
// calls, and the few that a caller reads to see which screen opened. Starting an activity records
// the Intent on the Activity instead of opening a screen.
using System;
using System.Collections.Generic;

namespace Android.App
{
    /// <summary>
    /// A screen of the app; keeps every Intent started from it, in order.
    /// </summary>
    public class Activity : Android.Content.Context
    {
        private readonly List<Android.Content.Intent> startedIntents = new List<Android.Content.Intent>();

        /// <summary>
        /// The Intents started so far; Play and the others start them from worker threads.
        /// </summary>
        public Android.Content.Intent[] StartedIntents
        {
            get
            {
                lock (startedIntents)
                {
                    return startedIntents.ToArray();
                }
            }
        }

        public override void StartActivity(Android.Content.Intent intent)
        {
            lock (startedIntents)
            {
                startedIntents.Add(intent);
            }
        }
    }
}

namespace Android.Content
{
    public abstract class Context
    {
        public abstract void StartActivity(Intent intent);
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000
    }

    public class ComponentName
    {
        public ComponentName(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; }
    }

    public class Intent
    {
        public ComponentName Component { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Android.OS.Bundle Extras { get; } = new Android.OS.Bundle();

        public Intent SetClassName(Context packageContext, string className)
        {
            Component = new ComponentName(className);
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, Android.OS.IParcelable value)
        {
            Extras.Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, Java.IO.ISerializable value)
        {
            Extras.Put(name, value);
            return this;
        }
    }
}

namespace Android.OS
{
    public interface IParcelable
    {
    }

    /// <summary>
    /// A map of keys to values, kept in the order they were put.
    /// </summary>
    public class Bundle : IParcelable
    {
        private readonly List<string> keys = new List<string>();

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal void Put(string key, object value)
        {
            if (!values.ContainsKey(key))
            {
                keys.Add(key);
            }
            values[key] = value;
        }

        public void PutParcelable(string key, IParcelable value)
        {
            Put(key, value);
        }

        public ICollection<string> KeySet()
        {
            return keys.ToArray();
        }

        public object Get(string key)
        {
            return values.TryGetValue(key, out object value) ? value : null;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// On a device this updates resource ids from the app's resources; here the ids stay as
        /// Resource.Designer.cs gives them.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Views
{
    public class View
    {
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
    }
}

namespace Java.IO
{
    public interface ISerializable
    {
    }
}

namespace Java.Util
{
    /// <summary>
    /// A point in time, made at the current time.
    /// </summary>
    public class Date : Java.IO.ISerializable
    {
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC.
        /// </summary>
        public long Time { get; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
