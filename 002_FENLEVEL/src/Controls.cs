/*
 * Small Xamarin.Forms controls and a converter for the app's XAML. InverseBoolConverter negates in
 * both directions and treats anything that is not a boxed true as false. ColoredTableView adds two
 * bindable colours that default to Color.Default and draws nothing with them itself. The empty
 * subclasses add only a distinct type to their bases, and the section label and divider take their
 * style and colour from dynamic resources, so they follow resource changes at run time.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENLEVEL
{
    public class InverseBoolConverter : IValueConverter
    {
        public static InverseBoolConverter Instance { get; } = new InverseBoolConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, a boxed false, null or a string all give true; only a boxed true gives
            // false.
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }

    public class ColoredTableView : TableView
    {
        public static readonly BindableProperty GroupHeaderColorProperty = BindableProperty.Create(nameof(GroupHeaderColor), typeof(Color), typeof(ColoredTableView), Color.Default);
        public static readonly BindableProperty DividerColorProperty = BindableProperty.Create(nameof(DividerColor), typeof(Color), typeof(ColoredTableView), Color.Default);

        public Color GroupHeaderColor
        {
            get { return (Color)GetValue(GroupHeaderColorProperty); }
            set { SetValue(GroupHeaderColorProperty, value); }
        }

        public Color DividerColor
        {
            get { return (Color)GetValue(DividerColorProperty); }
            set { SetValue(DividerColorProperty, value); }
        }
    }

    public class BorderlessEntry : Entry
    {
    }

    public class AlwaysScrollView : ScrollView
    {
    }

    public class CardView : ContentView
    {
    }

    public class LabelSection : Label
    {
        public LabelSection()
        {
            // A dynamic resource: while the key is missing the default style stays, and a style
            // added under that key later still applies.
            SetDynamicResource(StyleProperty, "SectionLabelTextStyle");
        }
    }

    /// <summary>
    /// A thin line in the Divider colour; HeaderDivider and FooterDivider are the same line.
    /// </summary>
    public class SectionDivider : BoxView
    {
        public SectionDivider()
        {
            // One device-independent unit high, whatever width the layout gives it.
            HeightRequest = 1;
            SetDynamicResource(ColorProperty, "Divider");
        }
    }

    public class HeaderDivider : SectionDivider
    {
    }

    public class FooterDivider : SectionDivider
    {
    }
}
