/*
 * Implements IStatusBar for the Forms dependency service by setting or clearing the Fullscreen
 * window flag on the activity behind Forms.Context, which hides or shows the status bar.
 */
using Android.App;
using Android.Views;
using FENLEVEL;
using Xamarin.Forms;

[assembly: Dependency(typeof(FENLEVEL.Droid.StatusBarImplementation))]

namespace FENLEVEL.Droid
{
    public class StatusBarImplementation : IStatusBar
    {
        public void HideStatusBar()
        {
            // The cast throws if Forms.Context is not an Activity.
            var activity = (Activity)Forms.Context;
            var attrs = activity.Window.Attributes;
            attrs.Flags |= WindowManagerFlags.Fullscreen;
            // Assigning the attributes back makes the window apply the changed flags.
            activity.Window.Attributes = attrs;
        }

        public void ShowStatusBar()
        {
            var activity = (Activity)Forms.Context;
            var attrs = activity.Window.Attributes;
            // Clears only Fullscreen, so the window's other flags stay as they are.
            attrs.Flags &= ~WindowManagerFlags.Fullscreen;
            activity.Window.Attributes = attrs;
        }
    }
}
