/*
 * Registers the Android renderer for ColoredTableView and swaps in a custom model renderer that
 * builds the list rows. When the group header color or divider color property changes, that model
 * renderer is told its data changed so the rows redraw. Every property change still reaches the
 * base handler afterwards.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using FENLEVEL.Droid.ControlsRenderer;
using System.ComponentModel;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using ListView = Android.Widget.ListView;

[assembly: ExportRenderer(typeof(FENLEVEL.ColoredTableView), typeof(ColoredTableViewRenderer))]

namespace FENLEVEL.Droid.ControlsRenderer
{
    public class ColoredTableViewRenderer : TableViewRenderer
    {
        private CustomHeaderTableViewModelRenderer _customHeaderTableViewModelRenderer;

        public ColoredTableViewRenderer(Context context) : base(context) { }

        protected override TableViewModelRenderer GetModelRenderer(ListView listView, TableView view)
        {
            // The instance is kept so later property changes can refresh it. It is built with the
            // current activity from the plugin, not with the renderer's context.
            _customHeaderTableViewModelRenderer = new CustomHeaderTableViewModelRenderer(CrossCurrentActivity.Current.Activity, listView, view);
            return _customHeaderTableViewModelRenderer;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ColoredTableView.GroupHeaderColorProperty.PropertyName ||
                e.PropertyName == ColoredTableView.DividerColorProperty.PropertyName)
            {
                // The field stays null until GetModelRenderer has run, so a change arriving
                // earlier is skipped.
                _customHeaderTableViewModelRenderer?.NotifyDataSetChanged();
            }
            base.OnElementPropertyChanged(sender, e);
        }

        private class CustomHeaderTableViewModelRenderer : TableViewModelRenderer
        {
            private readonly ColoredTableView _coloredTableView;

            public CustomHeaderTableViewModelRenderer(Context context, ListView listView, TableView view) : base(context, listView, view)
            {
                // The "as" cast yields null when the table view is not a ColoredTableView.
                _coloredTableView = view as ColoredTableView;
            }
        }
    }
}
