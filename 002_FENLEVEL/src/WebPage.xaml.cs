/*
 * Hosts a web view with a back button and keeps the button's visibility in step with the web
 * view's history. Back requests arrive from the view model's GoBack value and from the hardware
 * back button, and both step the web view back a page.
 */
using FENLEVEL;
using ReactiveUI;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FENLEVEL
{
    public partial class WebPage : ContentPage
    {
        public WebPage()
        {
            InitializeComponent();

            webView.Navigated += WebView_Navigated;
            webView.Navigating += WebView_Navigating;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Only a WebPageViewModel context gets the GoBack subscription; any other context,
            // null included, returns early.
            if (!(BindingContext is WebPageViewModel viewModel)) return;

            viewModel.WhenAnyValue(x => x.GoBack)
            .Subscribe(value =>
            {
                // Only a true value steps back, and only when history exists; other values do
                // nothing.
                if (value == true)
                {
                    if (webView.CanGoBack)
                    {
                        webView?.GoBack();
                    }
                }
            });
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            btnBack.IsVisible = webView.CanGoBack;

            // CanGoBack is read again about 100 ms later on the main thread, so a change after
            // Navigated fires still updates the button.
            Task.Run(async () => {
                await Task.Delay(100);
                Device.BeginInvokeOnMainThread(() => {
                    btnBack.IsVisible = webView.CanGoBack;
                });
            });
        }

        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
        }

        /// <summary>
        /// Returning true consumes the press. For URL sources it returns false only when there is
        /// no history, and other sources always consume it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (webView.Source is UrlWebViewSource)
            {
                if (webView.CanGoBack)
                {
                    webView?.GoBack();
                }
                else
                {
                    return false;
                }
                return true;
            }

            return true;
        }
    }
}
