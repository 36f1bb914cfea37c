/*
 * Base for the app's view models: raises PropertyChanged for bindings and takes part in Prism
 * navigation through empty overridable hooks. Setters go through SetProperty, which stores and
 * notifies only when the new value differs under the type's default equality, so assigning the
 * same value again raises nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Prism.Navigation;

namespace FENLEVEL
{
    public class BaseViewModel : INotifyPropertyChanged, INavigationAware
    {
        protected INavigationService NavigationService { get; }

        public BaseViewModel(INavigationService navigationService, bool isBusy)
        {
            NavigationService = navigationService;
            // Set on the field, not through IsBusy, so construction raises no PropertyChanged.
            _isBusy = isBusy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        string _title = "";
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public virtual void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The compiler fills propertyName with the calling property's name, so Title's setter
        /// notifies "Title".
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;

            field = value;
            OnPropertyChanged(propertyName);
        }
    }
}
