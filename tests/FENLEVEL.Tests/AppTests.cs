/*
 * Drives the whole app through the simulated phone from Phone. Each test launches the activity
 * with Start or StartWithLogin, acts as a user would (pressing buttons, tapping the menu, loading
 * URLs in the stub web view, pressing back), then checks the page on screen, the stored Settings
 * and what the stub web view recorded. The tests share static state: Settings,
 * CookieManager.Instance, the application context's package list and Console's streams. Several
 * tests redirect Console to capture dialog text, or to supply the answer a prompt reads as the
 * first line of input.
 */
using System;
using System.IO;
using System.Linq;
using Android.Views;
using Android.Webkit;
using FENLEVEL.ViewModels;
using FormsPlugin.Iconize;
using Xamarin.Forms;
using Xunit;
using static FENLEVEL.Tests.Phone;

namespace FENLEVEL.Tests
{
    public class AppTests
    {
        /// <summary>
        /// A portal page other than the start page, used as the point the portal's back button does
        /// not go past.
        /// </summary>
        const string Dashboard = "https://portal.example/tenant/su-dashboard";

        [Fact]
        public void StartOpensSettingsWithoutLoginAndHomeWithOne()
        {
            var activity = Start();

            // The shell is MasterPage with a NavView as its Detail, and the page that NavView
            // shows must be the one the activity reports as on screen.
            var master = Assert.IsType<MasterPage>(Xamarin.Forms.Application.Current.MainPage);
            var navigation = Assert.IsType<NavView>(master.Detail);
            Assert.IsType<SettingsPage>(navigation.CurrentPage);
            Assert.Same(navigation.CurrentPage, activity.PageOnScreen);
            Assert.True(activity.Window.Attributes.Flags.HasFlag(WindowManagerFlags.Fullscreen));

            // Showing the status bar, even after a second hide, clears only Fullscreen.
            const WindowManagerFlags hardwareAccelerated = (WindowManagerFlags)0x01000000;
            App.StatusBarService.HideStatusBar();
            // The extra flag is added after the hide, so the final Equal proves that ShowStatusBar
            // removed Fullscreen and kept every other bit.
            activity.Window.Attributes = new WindowManagerLayoutParams { Flags = activity.Window.Attributes.Flags | hardwareAccelerated };
            App.StatusBarService.ShowStatusBar();
            Assert.Equal(hardwareAccelerated, activity.Window.Attributes.Flags);

            // Home needs both values.
            Settings.Username = "max";
            // Start is given the existing files directory, so the relaunch reads the Username just
            // stored, and without a Password it still shows SettingsPage.
            Assert.IsType<SettingsPage>(Start(Android.App.Application.Context.FilesDir).PageOnScreen);
            Settings.Password = "secret";
            Assert.IsType<HomePage>(Start(Android.App.Application.Context.FilesDir).PageOnScreen);
        }

        [Fact]
        public void WeiterStoresTheLoginOnlyWhenBothFieldsAreFilled()
        {
            var activity = Start();
            // A stored demo account, which a real login must clear, as checked further down.
            Settings.DemoUsername = "demo";
            var settings = activity.PageOnScreen;
            settings.FindByName<Entry>("entryUsername").Text = "max";
            // Output is captured because the missing-field message is read from it below.
            var console = new StringWriter();
            Console.SetOut(console);

            Press(settings, "Weiter");

            Assert.Contains("Bitte Login-Daten eintragen", console.ToString());
            // The failed press stored nothing, and the same SettingsPage instance is still on
            // screen.
            Assert.Equal("", Settings.Username);
            Assert.Same(settings, activity.PageOnScreen);

            settings.FindByName<Entry>("entryPassword").Text = "secret";
            Press(settings, "Weiter");

            Assert.Equal("max", Settings.Username);
            Assert.Equal("secret", Settings.Password);
            Assert.Equal("", Settings.DemoUsername);
            Assert.IsType<HomePage>(activity.PageOnScreen);
            // A fresh Start over the same files directory opens Home, so the login outlives the
            // running app.
            Assert.IsType<HomePage>(Start(Android.App.Application.Context.FilesDir).PageOnScreen);
        }

        [Fact]
        public void DemoStoresTheDemoAccountAndLogsInWithIt()
        {
            var activity = Start();
            // A login is stored first so the test can show that the demo button clears it.
            Settings.Username = "max";
            Settings.Password = "secret";

            Press(activity.PageOnScreen, "Demo Version ohne Login");

            Assert.Equal("demo@demo-account.example", Settings.DemoUsername);
            Assert.Equal("", Settings.Username);
            Assert.Equal("", Settings.Password);
            var home = Assert.IsType<HomePage>(activity.PageOnScreen);
            // The one script run on the home page carries the demo account as a quoted JavaScript
            // string.
            Assert.Contains("'demo@demo-account.example'", Browser(home).EvaluatedScripts.Single());
        }

        [Fact]
        public void MenuOpensHomeOnlyWithLoginAndMarksTheOpenPage()
        {
            var activity = Start();
            var settings = activity.PageOnScreen;
            // The menu's view model holds one colour per entry, and activeColor marks the page
            // that is open.
            var menu = (MasterPageViewModel)Xamarin.Forms.Application.Current.MainPage.BindingContext;
            var active = (Color)Xamarin.Forms.Application.Current.Resources["activeColor"];
            var inactive = (Color)Xamarin.Forms.Application.Current.Resources["inactiveColor"];
            Assert.Equal(active, menu.SettingsColor);

            Console.SetOut(new StringWriter());
            // Tapping Home without a login raises a prompt whose answer comes from Console input:
            // Abbrechen keeps the current page, and Festlegen (below) opens a new SettingsPage
            // instance.
            Console.SetIn(new StringReader("Abbrechen\n"));
            TapMenu(0);
            Assert.Same(settings, activity.PageOnScreen);

            Console.SetIn(new StringReader("Festlegen\n"));
            TapMenu(0);
            Assert.IsType<SettingsPage>(activity.PageOnScreen);
            Assert.NotSame(settings, activity.PageOnScreen);

            Settings.Username = "max";
            Settings.Password = "secret";
            // With both values stored, the same tap opens Home and the two colours swap.
            TapMenu(0);
            Assert.IsType<HomePage>(activity.PageOnScreen);
            Assert.Equal(active, menu.HomeColor);
            Assert.Equal(inactive, menu.SettingsColor);

            TapMenu(1);
            Assert.IsType<SettingsPage>(activity.PageOnScreen);
            Assert.Equal(inactive, menu.HomeColor);
            Assert.Equal(active, menu.SettingsColor);
        }

        [Fact]
        public void HomeLogsInOnArrivalAtTheStartPage()
        {
            // The apostrophe in the password checks that the login script escapes it with a
            // backslash, as the expected text a\'b shows.
            var activity = StartWithLogin("max", "a'b");
            var home = activity.PageOnScreen;
            var model = (HomePageViewModel)home.BindingContext;
            var browser = Browser(home);
            var scripts = browser.EvaluatedScripts;

            Assert.Equal(HomePageViewModel.LocalUrl, browser.Url);
            Assert.False(model.IsBusy);
            Assert.Contains("'max'", scripts.Single());
            Assert.Contains(@"'a\'b'", scripts.Single());

            // A second arrival at LocalUrl does not log in again, and only ReloadCommand runs the
            // script once more.
            browser.LoadUrl(HomePageViewModel.LocalUrl);
            Assert.Single(scripts);

            model.ReloadCommand.Execute();
            Assert.Equal(2, scripts.Count);

            // A script that cannot run shows the error panel; tapping it loads again.
            var viewer = home.FindByName<WebViewer>("webView");
            // The real delegate is kept so it can be restored before the retry.
            var evaluate = viewer.EvaluateJavascript;
            viewer.EvaluateJavascript = script => throw new InvalidOperationException();
            // The failing delegate never reaches the web view, so it adds nothing to the scripts,
            // and the retry later takes the count from 2 to 3.
            model.LoadCommand.Execute();
            Assert.True(model.IsError);
            Assert.False(viewer.IsVisible);
            Assert.NotEmpty(model.ErrorMessage);

            viewer.EvaluateJavascript = evaluate;
            // The error panel is found as a StackLayout carrying a gesture recognizer, and running
            // its tap command retries the load.
            Find<StackLayout>(home, s => s.GestureRecognizers.Count > 0).GestureRecognizers.OfType<TapGestureRecognizer>().Single().Command.Execute(null);
            Assert.False(model.IsError);
            Assert.True(viewer.IsVisible);
            Assert.Equal(3, scripts.Count);

            // After leaving for the logout page and coming back to LocalUrl, no new login script
            // runs, so the count stays at 3.
            browser.LoadUrl("https://portal.example/logout");
            browser.LoadUrl(HomePageViewModel.LocalUrl);
            Assert.Equal(3, scripts.Count);
        }

        [Fact]
        public void HomeGoesBackInsideThePortalOnly()
        {
            var activity = StartWithLogin();
            var home = activity.PageOnScreen;
            var model = (HomePageViewModel)home.BindingContext;
            var browser = Browser(home);
            // The back button is the toolbar item bound to GoBackwardCommand, and its IsVisible
            // shows whether going back is allowed.
            var back = (IconToolbarItem)home.ToolbarItems.Single(i => i.Command == model.GoBackwardCommand);

            // The history is now LocalUrl then Dashboard. The stub web view could go back, yet the
            // button stays hidden, so Dashboard is as far back as the portal allows.
            browser.LoadUrl(Dashboard);
            Assert.False(back.IsVisible);
            browser.LoadUrl("https://portal.example/tenant/orders");
            Assert.True(back.IsVisible);

            back.Command.Execute(null);
            Assert.Equal(Dashboard, browser.Url);
            Assert.False(model.CanGoBackward);

            browser.LoadUrl("https://portal.example/tenant/orders");
            // The hardware back key first goes back in the web view. At Dashboard it does nothing
            // more, and home stays on screen.
            activity.OnBackPressed();
            Assert.Equal(Dashboard, browser.Url);
            activity.OnBackPressed();
            Assert.Equal(Dashboard, browser.Url);
            Assert.Same(home, activity.PageOnScreen);
        }

        [Fact]
        public void AppLinkLaunchesTheAppOrItsStorePage()
        {
            var activity = StartWithLogin();
            var browser = Browser(activity.PageOnScreen);
            Console.SetOut(new StringWriter());
            // The stub package manager now reports this package as installed, so the app link
            // starts it directly.
            Android.App.Application.Context.PackageManager.InstalledPackages.Add("com.example.other");

            browser.LoadUrl("app://com.example.other");
            Assert.Equal("com.example.other", activity.StartedActivities.Last().Package);

            Android.App.Application.Context.PackageManager.InstalledPackages.Clear();
            // With no package installed, the same link opens the store page instead.
            browser.LoadUrl("app://com.example.other");
            Assert.Equal("market://details?id=com.example.other", activity.StartedActivities.Last().Data.ToString());
            // The app link never enters the history, so the web view is still on the start page.
            Assert.Equal(HomePageViewModel.LocalUrl, browser.Url);
        }

        [Fact]
        public void LinkOutsideThePortalOpensWebPage()
        {
            var activity = StartWithLogin();
            var home = activity.PageOnScreen;

            // A URL outside the portal does not stay in the home web view; it pushes a WebPage
            // that loads the URL in its own web view.
            Browser(home).LoadUrl("https://other.example/a");

            var web = Assert.IsType<WebPage>(activity.PageOnScreen);
            var browser = Browser(web);
            Assert.Equal("https://other.example/a", browser.Url);
            browser.LoadUrl("https://other.example/b");
            // btnBack steps back within the pushed page's own history, from b to a.
            web.FindByName<IconToolbarItem>("btnBack").Command.Execute(null);
            Assert.Equal("https://other.example/a", browser.Url);

            // With nothing behind a in WebPage's history, back pops the page and returns to the
            // same home instance.
            activity.OnBackPressed();
            Assert.Same(home, activity.PageOnScreen);
        }

        [Fact]
        public void WebViewerSetsUserAgentAndAcceptsCookies()
        {
            var browser = Browser(StartWithLogin().PageOnScreen);

            // The user agent ends with the version of the assembly that holds MainActivity.
            Assert.Equal("EASY FENLEVEL App - Android - " + typeof(Droid.MainActivity).Assembly.GetName().Version, browser.Settings.UserAgentString);
            Assert.True(CookieManager.Instance.AcceptCookie());
            Assert.True(CookieManager.Instance.AcceptThirdPartyCookies(browser));
        }

        [Fact]
        public void EntriesAreBorderlessAndMenuRedrawsOnColorChange()
        {
            var settings = Start().PageOnScreen;

            // Each BorderlessEntry's native control has no background drawable, which on Android
            // removes the underline an EditText draws.
            Assert.All(settings.Descendants().OfType<BorderlessEntry>(), e => Assert.Null(Renderer<Xamarin.Forms.Platform.Android.EntryRenderer>(e).Control.Background));

            var table = Find<ColoredTableView>(((MasterPage)Xamarin.Forms.Application.Current.MainPage).Master);
            var adapter = Renderer<Xamarin.Forms.Platform.Android.TableViewRenderer>(table).Control.Adapter;
            // Changing GroupHeaderColor must make the native table adapter redraw exactly once.
            table.GroupHeaderColor = Color.Red;
            Assert.Equal(1, adapter.DataSetChangedCount);
        }

        [Fact]
        public void CookieServiceReadsAndDeletesThePortalCookies()
        {
            Start();
            // The stub's SetCookie keeps only the first name=value pair, so the path attribute is
            // dropped and only session=abc is stored.
            CookieManager.Instance.SetCookie(HomePageViewModel.LocalUrl, "session=abc; path=/");
            CookieManager.Instance.SetCookie(HomePageViewModel.LocalUrl, "lang=de");

            Assert.Equal(new[] { "session=abc", "lang=de" }, App.CookieService.CurrentCookies.Select(c => c.Name + "=" + c.Value));

            // Deleting for the site empties the jar as CurrentCookies sees it.
            App.CookieService.DeleteAllCookiesForSite(HomePageViewModel.LocalUrl);
            Assert.Empty(App.CookieService.CurrentCookies);
        }
    }
}
