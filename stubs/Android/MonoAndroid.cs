// Stand-in for the Android device, replacing Mono.Android (no Android runtime exists here): the
// activities, intents, packages, window and views that the app's Android code calls, doing the
// device's part in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;

namespace Java.Lang
{
    public class Object
    {
    }

    public sealed class String : Object
    {
        readonly string _value;

        public String(string value)
        {
            _value = value;
        }

        public override string ToString() => _value;
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        Q = 29,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string _uri;

        Uri(string uri)
        {
            _uri = uri;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => _uri;
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }
        public string Package { get; set; }
        public Android.Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public override string ToString() => $"Intent {{ act={Action} pkg={Package} dat={Data} flg={Flags} }}";
    }

    public class Context
    {
        public PackageManager PackageManager { get; } = new PackageManager();

        /// <summary>
        /// The app data folder; a test sets its own so that it starts clean.
        /// </summary>
        public string FilesDir { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "android-device", "files");

        /// <summary>
        /// The activities started from this context, in order.
        /// </summary>
        public List<Intent> StartedActivities { get; } = new List<Intent>();

        public void StartActivity(Intent intent)
        {
            Console.WriteLine("StartActivity: " + intent);
            StartedActivities.Add(intent);
        }
    }
}

namespace Android.Content.PM
{
    public class PackageManager
    {
        /// <summary>
        /// The packages installed on the device; empty until a test fills it.
        /// </summary>
        public List<string> InstalledPackages { get; } = new List<string>();

        public Intent GetLaunchIntentForPackage(string packageName)
        {
            return InstalledPackages.Contains(packageName) ? new Intent(Intent.ActionMain) { Package = packageName } : null;
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        public Window Window { get; } = new Window();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnBackPressed()
        {
        }

        /// <summary>
        /// The launcher's part: creates the activity that the app marks MainLauncher and calls its
        /// OnCreate.
        /// </summary>
        public static Activity Launch(Assembly app)
        {
            var type = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.OnCreate(null);
            return activity;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }
}

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public Drawable Background { get; set; }
    }

    [Flags]
    public enum WindowManagerFlags
    {
        Fullscreen = 0x400,
    }

    public class WindowManagerLayoutParams
    {
        public WindowManagerFlags Flags { get; set; }
    }

    /// <summary>
    /// As on Android, changed attributes take effect only once they are assigned back.
    /// </summary>
    public class Window
    {
        WindowManagerFlags _flags;

        public WindowManagerLayoutParams Attributes
        {
            get => new WindowManagerLayoutParams { Flags = _flags };
            set => _flags = value.Flags;
        }
    }
}

namespace Android.Widget
{
    public class EditText : View
    {
        public EditText(Context context) : base(context)
        {
            Background = new Drawable();
        }
    }

    public class BaseAdapter
    {
        /// <summary>
        /// How often the list was told to redraw its rows.
        /// </summary>
        public int DataSetChangedCount { get; private set; }

        public void NotifyDataSetChanged() => DataSetChangedCount++;
    }

    public class ListView : View
    {
        public ListView(Context context) : base(context)
        {
        }

        public BaseAdapter Adapter { get; set; }
    }
}
