/*
 * Holds the login form for the stored app settings. Each time the page is shown, it loads the
 * saved user name and password into the bound properties. Save checks that both fields are filled,
 * stores them and clears the demo pair. Continue-without-login stores the demo pair and clears the
 * user pair. Both commands share the IsBusy guard, and both then request the Home page through a
 * MessagingCenter message.
 */
using MelraRa.Utils;
using Prism.Commands;
using Prism.Navigation;
using System;
using Xamarin.Forms;

namespace FENLEVEL
{
    public class SettingsPageViewModel : BaseViewModel
    {

        string _username = "";
        public string Username
        {
            get { return _username; }
            set
            {
                // Equal values return early, so bindings get a change notification only when the
                // text actually changes.
                if (string.Equals(_username, value))
                    return;

                _username = value;
                OnPropertyChanged(nameof(Username));
            }
        }

        string _password = "";
        public string Password
        {
            get { return _password; }
            set
            {
                if (string.Equals(_password, value))
                    return;

                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

       

        public SettingsPageViewModel(INavigationService navigationService) : base(navigationService, false)
        {
            Title = "Login-Daten";

            SaveCommand = new DelegateCommand(OnSaveCommandExecuted);
            ContinueWithoutLoginDataCommand = new DelegateCommand(OnContinueWithoutLoginDataCommandExecuted);
        }

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            // The fields are reloaded from Settings on every visit, so text typed but not saved is
            // replaced by the stored values.
            Username = Settings.Username;
            Password = Settings.Password;

            base.OnNavigatedTo(parameters);
        }

        #region Save

        public DelegateCommand SaveCommand { get; }

        void OnSaveCommandExecuted()
        {
            // IsBusy blocks a second run while one is in progress, such as a double tap; finally
            // resets it on every exit path, including the early return.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // Both fields must be filled; if one is empty, the alert is shown and nothing is
                // written.
                if(Username.IsEmpty() ||
                   Password.IsEmpty())
                {
                    App.Dialogs.Alert("Bitte Login-Daten eintragen");
                    return;
                }

                Settings.Username = Username;
                Settings.Password = Password;
                // Clearing the demo pair leaves only the user credentials set. The other command
                // does the reverse.
                Settings.DemoUsername = "";
                Settings.DemoPassword = "";

                // Navigation goes out as a "NavigateToPath" message with target "Home", not
                // through the navigation service.
                MessagingCenter.Send(string.Empty, "NavigateToPath", "Home");
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion

        #region SetUpData

        public DelegateCommand ContinueWithoutLoginDataCommand { get; }

        void OnContinueWithoutLoginDataCommandExecuted()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // Fixed demo credentials replace the user pair, which is blanked.
                Settings.DemoUsername = "demo@demo-account.example";
                Settings.DemoPassword = "changeme";
                Settings.Username = "";
                Settings.Password = "";

                MessagingCenter.Send(string.Empty, "NavigateToPath", "Home");
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        #endregion
    }
}
