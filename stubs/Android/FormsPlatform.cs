// Stand-in for Xamarin.Forms' Android platform layer (Xamarin.Forms.Platform.Android, which needs
// the Android runtime): Forms.Init, the activity that shows the app, and the renderers that the
// app's renderers derive from, working on the stand-in device's views.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AListView = Android.Widget.ListView;
using AWebView = Android.Webkit.WebView;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
                return;

            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, Deserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            /// <summary>
            /// Runs the action at once on the calling thread, whereas Xamarin.Forms on Android
            /// posts it to the UI thread's queue.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action) => action();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                // The callback runs on thread-pool threads here, whereas Xamarin.Forms on Android
                // calls it on the main thread.
                Task.Run(async () =>
                {
                    do await Task.Delay(interval);
                    while (callback());
                });
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 18;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// These services throw NotSupportedException here, while Xamarin.Forms on Android
            /// performs them, for example opening a URI or hashing a string.
            /// </summary>
            public Ticker CreateTicker() => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
        }

        /// <summary>
        /// A phone held upright: 1080 x 1920 pixels at three pixels a unit.
        /// </summary>
        class PhoneInfo : DeviceInfo
        {
            public PhoneInfo()
            {
                CurrentOrientation = DeviceOrientation.Portrait;
            }

            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// Returns an empty dictionary, so Device.Styles entries such as BodyStyle are missing,
            /// unlike Xamarin.Forms on Android, which supplies them.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>
        /// Keeps Application.Properties in a file in the app data folder.
        /// </summary>
        class Deserializer : IDeserializer
        {
            static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

            static string PropertyStore => Path.Combine(Android.App.Application.Context.FilesDir, "PropertyStore.forms");

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                if (!File.Exists(PropertyStore))
                    return Task.FromResult<IDictionary<string, object>>(null);

                using (var stream = File.OpenRead(PropertyStore))
                    return Task.FromResult((IDictionary<string, object>)Serializer.ReadObject(stream));
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(PropertyStore));
                using (var stream = File.Create(PropertyStore))
                    Serializer.WriteObject(stream, new Dictionary<string, object>(properties));
                return Task.CompletedTask;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable
    {
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public static class Platform
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(VisualElement element) => (IVisualElementRenderer)element.GetValue(RendererProperty);

        internal static void SetRenderer(VisualElement element, IVisualElementRenderer renderer) => element.SetValue(RendererProperty, renderer);
    }

    /// <summary>
    /// Shows the app: gives each element of its pages its registered renderer, now and whenever a
    /// page is added, and sends Appearing to the page on screen each time it changes.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        readonly HashSet<Element> _seen = new HashSet<Element>();
        Application _application;

        /// <summary>
        /// MainPage, its Detail, the NavigationPage's CurrentPage.
        /// </summary>
        public Page PageOnScreen { get; private set; }

        protected void LoadApplication(Application application)
        {
            _application = application;
            Attach(application);
            application.SendStart();
            ShowPageOnScreen();
        }

        public override void OnBackPressed()
        {
            if (_application?.MainPage?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }

        void Attach(Element root)
        {
            foreach (var element in new[] { root }.Concat(root.Descendants()))
            {
                if (!_seen.Add(element))
                    continue;

                if (element is Application || element is FlyoutPage || element is NavigationPage)
                    element.PropertyChanged += OnContainerChanged;
                if (element is VisualElement visual)
                    Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(visual, this)?.SetElement(visual);
            }
        }

        void OnContainerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Application.MainPage) && e.PropertyName != nameof(FlyoutPage.Detail) && e.PropertyName != nameof(NavigationPage.CurrentPage))
                return;

            Attach((Element)sender);
            ShowPageOnScreen();
        }

        void ShowPageOnScreen()
        {
            var page = _application.MainPage;
            while (page is FlyoutPage || page is NavigationPage)
                page = page is FlyoutPage flyout ? flyout.Detail : ((NavigationPage)page).CurrentPage;

            if (page == PageOnScreen)
                return;

            PageOnScreen?.SendDisappearing();
            PageOnScreen = page;
            page?.SendAppearing();
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : IVisualElementRenderer where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context)
        {
            Context = context;
        }

        protected Context Context { get; }
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        protected abstract TNativeView CreateNativeControl();

        public virtual void SetElement(VisualElement element)
        {
            var oldElement = Element;
            Element = (TView)element;
            // The native control exists before OnElementChanged runs. In Xamarin.Forms it stays
            // null until the renderer calls SetNativeControl, usually from OnElementChanged.
            Control = CreateNativeControl();
            Platform.SetRenderer(Element, this);
            Element.PropertyChanged += (sender, e) => OnElementPropertyChanged(sender, e);
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, EditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }

        protected override EditText CreateNativeControl() => new EditText(Context);
    }

    public class TableViewRenderer : ViewRenderer<TableView, AListView>
    {
        public TableViewRenderer(Context context) : base(context)
        {
        }

        protected override AListView CreateNativeControl() => new AListView(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<TableView> e)
        {
            base.OnElementChanged(e);
            Control.Adapter = GetModelRenderer(Control, e.NewElement);
        }

        protected virtual TableViewModelRenderer GetModelRenderer(AListView listView, TableView view) => new TableViewModelRenderer(Context, listView, view);
    }

    public class TableViewModelRenderer : BaseAdapter
    {
        /// <summary>
        /// Ignores its arguments and builds no rows, whereas the Xamarin.Forms adapter turns the
        /// TableView's sections and cells into list rows.
        /// </summary>
        public TableViewModelRenderer(Context context, AListView listView, TableView view)
        {
        }
    }

    /// <summary>
    /// Loads the element's source after the renderer is set up, raises the element's Navigating
    /// and Navigated for each load and keeps its Source and CanGoBack in step with the history.
    /// </summary>
    public class WebViewRenderer : ViewRenderer<WebView, AWebView>
    {
        /// <summary>
        /// The source this renderer set after a load; setting it again loads nothing.
        /// </summary>
        UrlWebViewSource _loadedSource;

        public WebViewRenderer(Context context) : base(context)
        {
        }

        protected override AWebView CreateNativeControl() => new AWebView(Context) { WebViewClient = new Client(this) };

        public override void SetElement(VisualElement element)
        {
            base.SetElement(element);
            ((IWebViewController)Element).GoBackRequested += (sender, e) => Control.GoBack();
            Load();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == WebView.SourceProperty.PropertyName && Element.Source != _loadedSource)
                Load();
        }

        void Load()
        {
            // Only URL sources load here; Xamarin.Forms also loads the HTML of an
            // HtmlWebViewSource.
            if (Element.Source is UrlWebViewSource source)
                Control.LoadUrl(source.Url);
        }

        class Client : WebViewClient
        {
            readonly WebViewRenderer _renderer;

            public Client(WebViewRenderer renderer)
            {
                _renderer = renderer;
            }

            public override bool ShouldOverrideUrlLoading(AWebView view, string url)
            {
                var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
                ((IWebViewController)_renderer.Element).SendNavigating(args);
                return args.Cancel;
            }

            public override void OnPageFinished(AWebView view, string url)
            {
                // Reports every finished page as a successful NewPage navigation, whereas
                // Xamarin.Forms reports a failure when loading the page received an error.
                var element = _renderer.Element;
                ((IWebViewController)element).CanGoBack = view.CanGoBack();
                _renderer._loadedSource = new UrlWebViewSource { Url = url };
                ((IElementController)element).SetValueFromRenderer(WebView.SourceProperty, _renderer._loadedSource);
                ((IWebViewController)element).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, element.Source, url, WebNavigationResult.Success));
            }
        }
    }
}
