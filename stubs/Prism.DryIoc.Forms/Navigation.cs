// Stand-in for Prism.DryIoc.Forms' navigation (not served here): builds the pages of a path by
// their registered names, gives each its view model and shows them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DryIoc;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task NavigateAsync(string path, NavigationParameters parameters = null);
    }

    public interface INavigationAware
    {
        void OnNavigatingTo(NavigationParameters parameters);
        void OnNavigatedTo(NavigationParameters parameters);
    }

    public interface IMasterDetailPageOptions
    {
        bool IsPresentedAfterNavigation { get; }
    }

    public class NavigationParameters : Dictionary<string, object>
    {
        public NavigationParameters()
        {
        }

        /// <summary>
        /// Reads "key=value&amp;key2=value2".
        /// </summary>
        public NavigationParameters(string query)
        {
            foreach (var pair in (query ?? "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                this[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
            }
        }
    }

    /// <summary>
    /// The app's service (page null) sets MainPage for an absolute path and replaces the Detail of a
    /// FlyoutPage (MasterDetailPage) for a relative one; a page's own service pushes onto that page's NavigationPage.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        readonly Application _application;
        readonly Container _container;
        readonly Page _page;

        public PageNavigationService(Application application, Container container, Page page = null)
        {
            _application = application;
            _container = container;
            _page = page;
        }

        public async Task NavigateAsync(string path, NavigationParameters parameters = null)
        {
            var created = new List<(object ViewModel, NavigationParameters Parameters)>();
            Page next = null;
            foreach (var segment in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Reverse())
            {
                var parts = segment.Split(new[] { '?' }, 2);
                var segmentParameters = new NavigationParameters(parts.Length > 1 ? parts[1] : null);
                foreach (var parameter in parameters ?? new NavigationParameters())
                    segmentParameters[parameter.Key] = parameter.Value;

                var page = (Page)_container.Resolve(_container.GetPageType(parts[0]), next);
                // A page whose constructor did not take the next page holds it as its Detail.
                if (next != null && next.Parent == null && page is FlyoutPage masterDetail)
                    masterDetail.Detail = next;

                var viewModelType = page.GetType().Assembly.GetTypes().FirstOrDefault(t => t.Name == page.GetType().Name + "ViewModel");
                var viewModel = viewModelType == null ? null : _container.Resolve(viewModelType, new PageNavigationService(_application, _container, page));
                if (viewModel != null)
                    page.BindingContext = viewModel;
                created.Insert(0, (viewModel, segmentParameters));
                next = page;
            }

            foreach (var (viewModel, segmentParameters) in created)
                (viewModel as INavigationAware)?.OnNavigatingTo(segmentParameters);

            if (_page != null)
                await _page.Navigation.PushAsync(next);
            else if (!path.StartsWith("/") && _application.MainPage is FlyoutPage shown)
                shown.Detail = next;
            else
                _application.MainPage = next;

            if (_application.MainPage is FlyoutPage main && main is IMasterDetailPageOptions options)
                main.IsPresented = options.IsPresentedAfterNavigation;

            foreach (var (viewModel, segmentParameters) in created)
                (viewModel as INavigationAware)?.OnNavigatedTo(segmentParameters);
        }
    }
}
