/*
 * Side menu of a master-detail layout whose tap handlers navigate through the bound
 * MasterPageViewModel's NavigateCommand, and do nothing under any other BindingContext. The home
 * entry opens only when a username and password are stored; otherwise a dialog offers settings
 * instead.
 */
using System;
using MelraRa.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FormsPlugin.Iconize;
using Prism.Navigation;

namespace FENLEVEL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : MasterDetailPage, IMasterDetailPageOptions
    {
        /// <summary>
        /// False makes Prism hide the menu after each navigation.
        /// </summary>
        public bool IsPresentedAfterNavigation => false;

        public MasterPage()
        {
            InitializeComponent();

            IsGestureEnabled = true;
        }

        private async void Homegear_Tapped(object sender, EventArgs e)
        {
            if (!(BindingContext is MasterPageViewModel viewModel))
                return;

            if (Settings.Username.IsNotEmpty() && Settings.Password.IsNotEmpty())
                viewModel.NavigateCommand.Execute("Home");
            else
            {
                // Settings opens only on the confirming button; cancelling stays on the current
                // page.
                if (await App.Dialogs.ConfirmAsync("Noch keine Login-Daten hinterlegt, bitte legen Sie diese erst fest.", "Login-Daten", "Festlegen", "Abbrechen"))         
                    viewModel.NavigateCommand.Execute("Settings");

            }
        }

        private void Settings_Tapped(object sender, EventArgs e)
        {
            if (!(BindingContext is MasterPageViewModel viewModel))
                return;

            // Einstellungen
            viewModel.NavigateCommand.Execute("Settings");
        }
    }
}
