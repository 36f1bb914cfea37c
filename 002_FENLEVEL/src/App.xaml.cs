/*
 * Sets up the Prism app. It registers pages under the short names used in navigation paths, opens
 * Home when a username and password are stored and Settings otherwise, and sends every
 * "NavigateToPath" message through one handler that navigates and then announces the final path as
 * "NavigatedToPath".
 */
using DryIoc;
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using FormsPlugin.Iconize;
using MelraRa.Utils;

namespace FENLEVEL
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : PrismApplication
	{
		public static new App Current
		{
			get { return Application.Current as App; }
		}

		/// <summary>
		/// Platform services are fetched once, when the class is first used, and shared through
		/// these static properties.
		/// </summary>
		public static IUserDialogs Dialogs { get; } = UserDialogs.Instance;
		public static IOpenAppService OpenAppService { get; } = DependencyService.Get<IOpenAppService>();
		public static IStatusBar StatusBarService { get; } = DependencyService.Get<IStatusBar>();
		public static IPlatformCookieStore CookieService { get; } = DependencyService.Get<IPlatformCookieStore>();

		/// <summary>
		/// Keeps OnInitialized from adding a second MessagingCenter handler; OnSleep clears it.
		/// </summary>
		bool Registered;

		public App()
			: this(null)
		{
		}

		public App(IPlatformInitializer initializer = null)
			: base(initializer)
		{
		}

		protected override void OnInitialized()
		{
			InitializeComponent();

			if (Settings.Username.IsNotEmpty() &&
				Settings.Password.IsNotEmpty())
			{
				NavigateToPath("", "/Main/Navigation/Home/");
			}
			else
			{
				NavigateToPath("", "/Main/Navigation/Settings/");
			}

			if (Registered)
			{
				return;
			}

			MessagingCenter.Subscribe<string, string>(string.Empty, "NavigateToPath", NavigateToPath);
			Registered = true;
		}

		protected override void RegisterTypes(IContainerRegistry containerRegistry)
		{
			containerRegistry.RegisterForNavigation<NavView>("Navigation");
			containerRegistry.RegisterForNavigation<MasterPage>("Main");
			containerRegistry.RegisterForNavigation<HomePage>("Home");
			containerRegistry.RegisterForNavigation<WebPage>("Web");
			containerRegistry.RegisterForNavigation<SettingsPage>("Settings");
		}

		protected override void OnStart()
		{
			OnResume();
		}

		protected override void OnSleep()
		{
			if (!Registered)
			{
				return;
			}
			Registered = false;
		}

		protected override void OnResume()
		{
		}

		void NavigateToPath(object sender, string parameter)
		{
			if (string.IsNullOrEmpty(parameter))
			{
				return;
			}

			// A path mentioning Main is used as given. Any other value is treated as a page under
			// the navigation page, so "Web" becomes "Navigation/Web/".
			var path = parameter.Contains("Main") ? parameter : $"Navigation/{parameter}/";
			NavigationService.NavigateAsync(path);
			MessagingCenter.Send(string.Empty, "NavigatedToPath", path);
		}
	}
}
