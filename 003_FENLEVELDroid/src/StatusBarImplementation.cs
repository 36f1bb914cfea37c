using Android.App;
using Android.Views;
using FENLEVEL;
using Xamarin.Forms;

[assembly: Dependency(typeof(FENLEVEL.Droid.StatusBarImplementation))]

namespace FENLEVEL.Droid
{
    public class StatusBarImplementation : IStatusBar
    {
        private WindowManagerFlags _originalFlags;

        public void HideStatusBar()
        {
            var activity = (Activity)Forms.Context;
            var attrs = activity.Window.Attributes;
            // Saves the flags before adding Fullscreen so ShowStatusBar can restore them exactly.
            _originalFlags = attrs.Flags;
            attrs.Flags |= WindowManagerFlags.Fullscreen;
            // The changed attributes take effect only once assigned back to the window.
            activity.Window.Attributes = attrs;
        }

        public void ShowStatusBar()
        {
            var activity = (Activity)Forms.Context;
            var attrs = activity.Window.Attributes;
            // Calling this before HideStatusBar assigns the default, empty flag set.
            attrs.Flags = _originalFlags;
            activity.Window.Attributes = attrs;
        }
    }
}
