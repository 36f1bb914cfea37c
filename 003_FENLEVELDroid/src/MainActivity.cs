/*
 * Android launch activity: it initialises the current-activity tracker, the dialog library and
 * Xamarin.Forms with this activity, and then hosts a new App, which must come after Forms.Init.
 */
using Acr.UserDialogs;
using Android.App;
using Android.OS;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace FENLEVEL.Droid
{
    [Activity(Label = "FENLEVEL", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            CrossCurrentActivity.Current.Init(this, bundle);
            UserDialogs.Init(this);
            Forms.Init(this, bundle);

            LoadApplication(new App());
        }
    }
}
