/*
 * Hosts a web view and keeps a HomePageViewModel in step with it, so navigations can trigger
 * logins, open outside pages or other apps, and decide whether backward navigation is allowed.
 * When the binding context becomes the view model, the page subscribes to three of its flags:
 * GoBackward moves the web view back through its history, while UserReloads and LoginViaJavaScript
 * set forceLogin. WebView_Navigating screens each request before it loads. WebView_Navigated then
 * records the previous and current URLs and runs LoginCommand when the local URL is reached.
 * forceLogin is the state shared between the subscriptions and WebView_Navigated, and it is
 * cleared only after a login runs.
 */
using System;
using MelraRa.Utils;
using FENLEVEL.ViewModels;
using ReactiveUI;
using Xamarin.Forms;

namespace FENLEVEL
{
    public partial class HomePage
    {
        /// <summary>
        /// Lets a load of the local URL run LoginCommand even when CurrentUrl equals PreviousUrl,
        /// as happens on a reload.
        /// </summary>
        private bool forceLogin;

        public HomePage()
        {
            try
            {
                InitializeComponent();

                NavigationPage.SetHasNavigationBar(this, false);
                App.StatusBarService.HideStatusBar();
                // The subscriptions are made in this handler rather than here because
                // BindingContext may not yet be a HomePageViewModel.
                BindingContextChanged += HomeView_BindingContextChanged;
                webView.Navigated += WebView_Navigated;
                webView.Navigating += WebView_Navigating;
            }
            catch (Exception)
            {
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!(BindingContext is HomePageViewModel viewModel))
                return;

            viewModel.OnNavigatedTo(null);
        }

        private void HomeView_BindingContextChanged(object sender, EventArgs e)
        {
            if (!(BindingContext is HomePageViewModel viewModel))
                return;

            // Holds the app-scheme prefix and the local URL, the two kinds of address that
            // WebView_Navigating handles itself.
            webView.LoadUrlWhenInList = new System.Collections.Generic.List<string>() {"app://", HomePageViewModel.LocalUrl };

            // WhenAnyValue also emits the current value on subscribe, so a flag that is already
            // true acts at once.
            viewModel.WhenAnyValue(x => x.GoBackward)
                .Subscribe(value =>
                {
                    if (value == true)
                    {
                        if (webView.CanGoBack)
                        {
                            webView?.GoBack();
                        }
                    }
                });

            viewModel.WhenAnyValue(x => x.UserReloads)
                .Subscribe(value =>
                {
                    if (value == true)
                    {
                        forceLogin = true;
                    }
                });

            viewModel.WhenAnyValue(x => x.LoginViaJavaScript)
                .Subscribe(value =>
                {
                    if (value == true)
                    {
                        forceLogin = true;
                    }
                });

        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {

            if (!(BindingContext is HomePageViewModel viewModel))
                return;

            // PreviousUrl must be updated before CurrentUrl. For example, reloading the local URL
            // makes both equal, so login then runs only if forceLogin is set.
            viewModel.PreviousUrl = viewModel.CurrentUrl;
            viewModel.CurrentUrl = e.Url;

            if (Converter.ToString(viewModel.CurrentUrl).Equals(HomePageViewModel.LocalUrl, System.StringComparison.Ordinal))
            {
                if (viewModel.CurrentUrl != viewModel.PreviousUrl || forceLogin)
                {
                    // Once WebView_Navigating has seen a logout URL, this check blocks automatic
                    // login even when forceLogin is set.
                    if (viewModel.UserLoggedOut == false)
                    {
                        viewModel.LoginCommand.Execute();
                        forceLogin = false;
                    }
                }
            }

            // Backward navigation is turned off on the dashboard address and on any address
            // outside the portal host; on other pages it follows the web view's history.
            if (Converter.ToString(e.Url) == "https://portal.example/tenant/su-dashboard" || !Converter.ToString(e.Url).Contains("https://portal.example/"))
            {
                viewModel.CanGoBackward = false;
            }
            else
            {
                viewModel.CanGoBackward = webView.CanGoBack;
            }

        }

        private async void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {

            if (!(BindingContext is HomePageViewModel viewModel))
                return;

            // The scheme is matched anywhere in the URL, ignoring case, and removing it leaves the
            // app id. Cancelling keeps the web view from trying to load the URL.
            if (Converter.ToString(e.Url).Contains("app://", System.StringComparison.OrdinalIgnoreCase))
            {
                string appId = Converter.ToString(e.Url).Replace("app://", "", System.StringComparison.OrdinalIgnoreCase);
                e.Cancel = true;

                // Only Android and iOS launch the app; on other platforms the navigation is simply
                // cancelled.
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        await App.OpenAppService.Launch(appId);
                        break;
                    case Device.iOS:
                        await App.OpenAppService.Launch(appId);
                        break;
                }

                return;
            }

            // Any URL that does not contain the local URL is passed to OpenWebPageCommand and
            // cancelled, so the checks below only see local navigations.
            if (!Converter.ToString(e.Url).Contains(HomePageViewModel.LocalUrl))
            {
                viewModel.OpenWebPageCommand.Execute(e.Url);
                e.Cancel = true;
                return;
            }

            if (Converter.ToString(e.Url).Contains("logout"))
            {
                viewModel.UserLoggedOut = true;
            }

            if (Converter.ToString(e.Url) == "https://portal.example/tenant/su-dashboard" || !Converter.ToString(e.Url).Contains("https://portal.example/"))
            {
                viewModel.CanGoBackward = false;
            }
            else
            {
                viewModel.CanGoBackward = webView.CanGoBack;
            }

        }

        /// <summary>
        /// Always returns true, so the hardware back button never leaves this page. It only steps
        /// back through web history, and not when the source is the dashboard address.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!(BindingContext is HomePageViewModel))
                return true;

            if (!(webView.Source is UrlWebViewSource urlSource))
                return true;

            if (urlSource.Url == "https://portal.example/tenant/su-dashboard")
                return true;

            if (webView.CanGoBack)
            {
                webView?.GoBack();
            }
            return true;
        }
    }
}
