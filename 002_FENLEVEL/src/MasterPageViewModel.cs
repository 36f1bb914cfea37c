/*
 * Menu view model that colours the Home and Settings entries and forwards menu taps as
 * "NavigateToPath" messages. It recolours on every "NavigatedToPath" message that has a string
 * sender, using the last non-empty segment of the path.
 */
using System.Linq;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace FENLEVEL
{
    public class MasterPageViewModel : BaseViewModel
    {
        Color _homeColor;
        public Color HomeColor
        {
            get { return _homeColor; }
            set { SetProperty(ref _homeColor, value); }
        }

        Color _settingsColor;
        public Color SettingsColor
        {
            get { return _settingsColor; }
            set { SetProperty(ref _settingsColor, value); }
        }

        public MasterPageViewModel(INavigationService navigationService) : base(navigationService, false)
        {
            NavigateCommand = new DelegateCommand<string>(OnNavigateCommandExecuted);

            // The menu entry of the page that App announced last is drawn in the active colour.
            UpdateColors(null);
            MessagingCenter.Subscribe<string, string>(this, "NavigatedToPath", (sender, path) => UpdateColors(path));
        }

        public DelegateCommand<string> NavigateCommand { get; }

        void OnNavigateCommandExecuted(string page)
        {
            MessagingCenter.Send(string.Empty, "NavigateToPath", page);
        }

        void UpdateColors(string path)
        {
            // Empty segments are skipped, so "/Main/Home/" gives "Home". A null or empty path
            // gives null, and both entries become inactive.
            var page = (path ?? "").Split('/').LastOrDefault(segment => segment.Length > 0);
            HomeColor = ColorFor(page == "Home");
            SettingsColor = ColorFor(page == "Settings");
        }

        static Color ColorFor(bool active)
        {
            // Throws if Application.Current is null or a key is missing from its resources, and
            // the constructor already calls this.
            return (Color)Application.Current.Resources[active ? "activeColor" : "inactiveColor"];
        }
    }
}
