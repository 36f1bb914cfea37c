using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Webkit;
using FENLEVEL;

using Plugin.DeviceInfo;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer (typeof(WebViewer), typeof(FENLEVEL.Droid.Renderer.WebViewerRender))]
namespace FENLEVEL.Droid.Renderer
{
	public class WebViewerRender : WebViewRenderer
	{
		public WebViewerRender(global::Android.Content.Context context) : base(context)
		{
			try
			{
				CookieManager.Instance.SetAcceptCookie(true);

#if DEBUG
				// API 19 and above only; debug builds alone let a debugger inspect the pages.
				if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
				{
					global::Android.Webkit.WebView.SetWebContentsDebuggingEnabled(true);
				}
#endif
			}
			catch (Exception)
			{
			}
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
		{
			base.OnElementChanged(e);

			WebViewer view = e.NewElement as WebViewer;
			if (view != null)
			{
				Control.Settings.UserAgentString = string.Format("EASY FENLEVEL App - Android - {0}", CrossDeviceInfo.Current.AppVersion);
			}

			// Third-party cookie control exists from API 21; older versions accept them by
			// default.
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
			{
				CookieManager.Instance.SetAcceptThirdPartyCookies(Control, true);
			}

			if (view == null)
			{
				return;
			}

			view.EvaluateJavascript = async (js) =>
			{
				// The script result arrives in a Java callback, so this event bridges it back to
				// the awaiting caller.
				using System.Threading.ManualResetEvent reset = new System.Threading.ManualResetEvent(false);
				var response = string.Empty;

				Device.BeginInvokeOnMainThread(() =>
				{
					// EvaluateJavascript must run on the UI thread; if the control is gone, no
					// callback fires, so the wait below is released at once.
					if (Control == null)
						reset.Set();
					Control?.EvaluateJavascript(js, new JavascriptCallback((r) =>
					{
						response = r;
						reset.Set();
					}));
				});

				// Blocks a pool thread rather than the UI thread, which must stay free to deliver
				// the callback.
				await Task.Run(() => reset.WaitOne());

				return response;
			};
		}

		internal class JavascriptCallback : Java.Lang.Object, IValueCallback
		{
			private Action<string> _callback;

			public JavascriptCallback(Action<string> callback) { _callback = callback; }

			public void OnReceiveValue(Java.Lang.Object value) { _callback?.Invoke(Convert.ToString(value)); }
        }
    }
}
