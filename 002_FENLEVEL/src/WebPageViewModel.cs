/*
 * Shows a web page whose address arrives as the "url" navigation parameter, wrapped in a
 * UrlWebViewSource for binding. GoBackCommand raises a short true-then-false signal on GoBack that
 * a bound view can react to.
 */
using MelraRa.Utils;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace FENLEVEL
{
    public class WebPageViewModel : BaseViewModel
    {
        #region Properties

        UrlWebViewSource _source;
        public UrlWebViewSource Source
        {
            get { return _source; }
            private set
            {
                if (object.Equals(_source, value))
                    return;

                _source = value;
                OnPropertyChanged(nameof(Source));
            }
        }

        bool _goBack = false;
        public bool GoBack
        {
            get { return _goBack; }
            set
            {
                if (_goBack == value)
                    return;

                _goBack = value;
                OnPropertyChanged(nameof(GoBack));
            }
        }

    
        #endregion

        #region Init & Lifecycle

        public WebPageViewModel(INavigationService navigationService) : base(navigationService, false)
        {
            GoBackCommand = new DelegateCommand(OnGoBackCommandExecuted);

        }

        public override void OnNavigatingTo(NavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            var url = "";
            // If the key is absent, url stays empty.
            if(parameters.ContainsKey("url"))
            {
                url = Converter.ToString(parameters["url"]);
            }

            // With an empty url, Source is not replaced, so the previous page stays loaded.
            if (url.IsNotEmpty())
            {
               
                    Source = new UrlWebViewSource
                    {
                        Url = url
                    };
            }

            // The title is cleared on every navigation to this page.
            Title = "";

        }
        #endregion

       

        public DelegateCommand GoBackCommand { get; }

        void OnGoBackCommandExecuted()
        {
            // The setter ignores equal values, so resetting GoBack to false right away lets every
            // tap raise a fresh change to true.
            GoBack = true;
            GoBack = false;
        }

  
    }
}
