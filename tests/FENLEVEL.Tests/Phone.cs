/*
 * Test helpers that launch the Android main activity with a per-run files directory and drive
 * Xamarin.Forms pages by finding elements in the visual tree and invoking them directly.
 * StartWithLogin launches once to obtain a directory, stores the credentials in Settings, then
 * launches again on that same directory. Find underlies Press, TapMenu and Browser.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using FENLEVEL.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using AWebView = Android.Webkit.WebView;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FENLEVEL.Tests
{
    /// <summary>
    /// Starts the app as the device does and acts on its pages as a user would.
    /// </summary>
    public static class Phone
    {
        public static FormsAppCompatActivity Start(string filesDir = null)
        {
            // Unless a directory is passed in, each call points FilesDir at a new GUID-named temp
            // folder.
            Android.App.Application.Context.FilesDir = filesDir ?? Path.Combine(Path.GetTempPath(), "fenlevel-tests", Guid.NewGuid().ToString());
            Android.App.Application.Context.PackageManager.InstalledPackages.Clear();
            return (FormsAppCompatActivity)Activity.Launch(typeof(MainActivity).Assembly);
        }

        public static FormsAppCompatActivity StartWithLogin(string username = "max", string password = "secret")
        {
            Start();
            Settings.Username = username;
            Settings.Password = password;
            return Start(Android.App.Application.Context.FilesDir);
        }

        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element
        {
            // Single throws when no element or more than one element matches. With a null match,
            // the element type alone must occur exactly once under root.
            return root.Descendants().OfType<T>().Single(e => match?.Invoke(e) ?? true);
        }

        public static void Press(Page page, string buttonText)
        {
            Find<Button>(page, b => b.Text == buttonText).Command.Execute(null);
        }

        /// <summary>
        /// Taps the side menu entry in the given section: 0 Home, 1 Konfiguration.
        /// </summary>
        public static void TapMenu(int section)
        {
            // Both casts throw if the main page is not a MasterPage.
            var master = ((MasterPage)Xamarin.Forms.Application.Current.MainPage).Master;
            ((ITableViewController)Find<ColoredTableView>(master)).Model.RowSelected(section, 0);
        }

        public static T Renderer<T>(VisualElement element) => (T)Platform.GetRenderer(element);

        /// <summary>
        /// Finds the WebViewer named "webView" and returns the native Android WebView held by its
        /// renderer.
        /// </summary>
        public static AWebView Browser(Page page) => Renderer<WebViewRenderer>(page.FindByName<WebViewer>("webView")).Control;
    }
}
