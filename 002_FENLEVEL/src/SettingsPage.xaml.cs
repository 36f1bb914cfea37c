/*
 * Builds a settings page from its compiled XAML, then turns off the navigation bar and calls the
 * app's status bar service.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENLEVEL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            try
            {
                // The layout loads first, so the later steps act on a built page.
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);
                App.StatusBarService.HideStatusBar();
            } catch { }            
        }
    }
}
