/*
 * Drives a web view that shows the portal through bindable properties rather than direct calls. It
 * sets Source to load a page and pulses GoBackward, UserReloads and LoginViaJavaScript as signals,
 * while the view reports back through CurrentUrl and supplies EvaluateJavascript. The first
 * navigation to the page starts a load, and later ones keep the current page. A load clears the
 * error, sets IsBusy and pulses the login flag, and the busy state lasts until CurrentUrl is next
 * set. Login runs a script that fills in and submits the sign-in form, and a failing script call
 * becomes IsError with a message.
 */
using System;
using System.Threading.Tasks;
using MelraRa.Utils;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace FENLEVEL.ViewModels
{
    public class HomePageViewModel : BaseViewModel
    {
        /// <summary>
        /// The portal's start page; every portal page, the dashboard included, starts with it.
        /// </summary>
        public static readonly string LocalUrl = "https://portal.example/";

        #region Properties

        /// <summary>
        /// Each load assigns a new UrlWebViewSource object, so the setter raises PropertyChanged
        /// even when the URL is unchanged.
        /// </summary>
        UrlWebViewSource _source;
        public UrlWebViewSource Source
        {
            get { return _source; }
            set { SetProperty(ref _source, value); }
        }

        /// <summary>
        /// Filled by the web viewer's renderer through the OneWayToSource binding.
        /// </summary>
        Func<string, Task<string>> _evaluateJavascript;
        public Func<string, Task<string>> EvaluateJavascript
        {
            get { return _evaluateJavascript; }
            set { SetProperty(ref _evaluateJavascript, value); }
        }

        bool _isError;
        public bool IsError
        {
            get { return _isError; }
            set { SetProperty(ref _isError, value); }
        }

        string _errorMessage = "";
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { SetProperty(ref _errorMessage, value); }
        }

        bool _canGoBackward;
        public bool CanGoBackward
        {
            get { return _canGoBackward; }
            set { SetProperty(ref _canGoBackward, value); }
        }

        /// <summary>
        /// Set by the page on every Navigated, the same URL again included; each set ends the busy
        /// state.
        /// </summary>
        string _currentUrl;
        public string CurrentUrl
        {
            get { return _currentUrl; }
            set
            {
                // IsBusy is cleared before SetProperty's equality check, so a repeated URL, which
                // raises no PropertyChanged for CurrentUrl, still ends the busy state.
                IsBusy = false;
                SetProperty(ref _currentUrl, value);
            }
        }

        string _previousUrl;
        public string PreviousUrl
        {
            get { return _previousUrl; }
            set { SetProperty(ref _previousUrl, value); }
        }

        bool _userLoggedOut;
        public bool UserLoggedOut
        {
            get { return _userLoggedOut; }
            set { SetProperty(ref _userLoggedOut, value); }
        }

        // GoBackward, UserReloads and LoginViaJavaScript are pulses: set true, then false.

        bool _goBackward;
        public bool GoBackward
        {
            get { return _goBackward; }
            set { SetProperty(ref _goBackward, value); }
        }

        bool _userReloads;
        public bool UserReloads
        {
            get { return _userReloads; }
            set { SetProperty(ref _userReloads, value); }
        }

        bool _loginViaJavaScript;
        public bool LoginViaJavaScript
        {
            get { return _loginViaJavaScript; }
            set { SetProperty(ref _loginViaJavaScript, value); }
        }

        #endregion

        #region Init & Lifecycle

        /// <summary>
        /// Starts with IsBusy true, without a notification, and it stays true until CurrentUrl is
        /// first set.
        /// </summary>
        public HomePageViewModel(INavigationService navigationService) : base(navigationService, true)
        {
            Title = "Home";

            LoadCommand = new DelegateCommand(OnLoadCommandExecuted);
            ReloadCommand = new DelegateCommand(OnReloadCommandExecuted);
            LoginCommand = new DelegateCommand(OnLoginCommandExecuted);
            GoBackwardCommand = new DelegateCommand(OnGoBackwardCommandExecuted);
            OpenWebPageCommand = new DelegateCommand<string>(OnOpenWebPageCommandExecuted);
        }

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // The portal is loaded once; later visits keep the page where it was.
            if (Source == null)
                OnLoadCommandExecuted();
        }

        #endregion

        public DelegateCommand LoadCommand { get; }

        void OnLoadCommandExecuted()
        {
            IsError = false;
            IsBusy = true;
            // The flag goes true and then false, and each assignment differs from the last, so
            // both raise PropertyChanged. If it were left true, the next pulse's true would equal
            // the stored value and raise nothing.
            LoginViaJavaScript = true;
            LoginViaJavaScript = false;
            Source = new UrlWebViewSource { Url = LocalUrl };
        }

        public DelegateCommand ReloadCommand { get; }

        void OnReloadCommandExecuted()
        {
            // A reload clears UserLoggedOut and pulses UserReloads, then runs the full load, so it
            // also pulses LoginViaJavaScript and replaces Source.
            UserLoggedOut = false;
            UserReloads = true;
            UserReloads = false;
            OnLoadCommandExecuted();
        }

        public DelegateCommand LoginCommand { get; }

        async void OnLoginCommandExecuted()
        {
            // Without a stored login the demo account signs in.
            var login = Settings.Username.IsNotEmpty() && Settings.Password.IsNotEmpty();
            // Both stored values must be non-empty. A stored username with an empty password falls
            // back to both demo values, never mixing the two.
            var username = login ? Settings.Username : Settings.DemoUsername;
            var password = login ? Settings.Password : Settings.DemoPassword;

            var script = "(function() {" +
                " var user = document.querySelector('input[type=email], input[type=text]');" +
                " var password = document.querySelector('input[type=password]');" +
                " user.value = " + JavaScriptString(username) + ";" +
                " password.value = " + JavaScriptString(password) + ";" +
                " password.form.submit();" +
                " })();";

            try
            {
                await EvaluateJavascript(script);
            }
            catch (Exception)
            {
                // Also reached when no renderer has filled EvaluateJavascript.
                ErrorMessage = "Die Anmeldung ist fehlgeschlagen. Tippen Sie hier, um es erneut zu versuchen.";
                IsError = true;
            }
        }

        /// <summary>
        /// Backslashes are doubled first so that the backslashes added for quotes and line breaks
        /// are not doubled again. For example, a'b\ becomes 'a\'b\\', and null becomes ''.
        /// </summary>
        static string JavaScriptString(string value)
        {
            return "'" + (value ?? "").Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n") + "'";
        }

        public DelegateCommand GoBackwardCommand { get; }

        void OnGoBackwardCommandExecuted()
        {
            GoBackward = true;
            GoBackward = false;
        }

        public DelegateCommand<string> OpenWebPageCommand { get; }

        /// <summary>
        /// The navigation task is not awaited, so the command returns before the "Web" page is
        /// reached.
        /// </summary>
        void OnOpenWebPageCommandExecuted(string url)
        {
            NavigationService.NavigateAsync("Web", new NavigationParameters { { "url", url } });
        }
    }
}
