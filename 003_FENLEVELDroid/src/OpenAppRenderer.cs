/*
 * Supplies the Android IOpenAppService through the Forms dependency service. Launch takes a
 * package name and starts that app if it is installed; otherwise it opens the app's store listing
 * through a market URI.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;

using FENLEVEL;
using System;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(FENLEVEL.Droid.OpenAppRenderer))]

namespace FENLEVEL.Droid
{
    public class OpenAppRenderer : Activity, IOpenAppService
    {
        public Task<bool> Launch(string stringUri)
        {
            try
            {
                // This returns null when no installed package by that name has a launch activity,
                // which selects the store branch.
                Intent intent = Application.Context.PackageManager.GetLaunchIntentForPackage(stringUri);

                if (intent != null)
                {
                    intent.AddFlags(ActivityFlags.NewTask);
                    Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
                }
                else
                {
                    intent = new Intent(Intent.ActionView);
                    intent.AddFlags(ActivityFlags.NewTask);
                    intent.SetData(global::Android.Net.Uri.Parse("market://details?id=" + stringUri));
                    Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
                }

                // Any exception thrown above lands in the empty catch and yields false instead.
                return Task.FromResult(true);
            }
            catch (Exception)
            {
            }
            return Task.FromResult(false);
        }
    }
}
