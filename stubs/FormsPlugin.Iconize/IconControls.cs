// Stand-in for FormsPlugin.Iconize (not served here): the icon controls the pages use. Icons are
// not drawn; Icon and IconColor are kept as bindable properties (IconToolbarItem's Icon is the
// ToolbarItem's own).
using Xamarin.Forms;

namespace FormsPlugin.Iconize
{
    public class IconNavigationPage : NavigationPage
    {
        public IconNavigationPage(Page root) : base(root)
        {
        }
    }

    public class IconToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(IconToolbarItem), Color.Default);
        /// <summary>
        /// Only stored in this stub: false leaves the item in place, unlike Iconize, which hides
        /// it.
        /// </summary>
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(IconToolbarItem), true);

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }
    }

    public class IconImage : Image
    {
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(IconImage));
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(nameof(IconColor), typeof(Color), typeof(IconImage), Color.Default);

        public string Icon
        {
            get => (string)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set => SetValue(IconColorProperty, value);
        }
    }
}
