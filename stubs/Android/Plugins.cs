// Stand-in for the Android device's plugins Plugin.CurrentActivity and Plugin.DeviceInfo (they need
// the Android runtime): the activity in front and the app's version.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity
    {
        public static CrossCurrentActivity Current { get; } = new CrossCurrentActivity();

        public Activity Activity { get; set; }

        public void Init(Activity activity, Bundle bundle)
        {
            Activity = activity;
        }
    }
}

namespace Plugin.DeviceInfo
{
    public class CrossDeviceInfo
    {
        public static CrossDeviceInfo Current { get; } = new CrossDeviceInfo();

        /// <summary>
        /// The version of the app whose activity is in front.
        /// </summary>
        public string AppVersion => Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity?.GetType().Assembly.GetName().Version?.ToString();
    }
}
