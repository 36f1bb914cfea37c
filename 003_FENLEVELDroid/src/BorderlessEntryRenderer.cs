/*
 * Registers an Android renderer for the shared BorderlessEntry control that removes the native
 * text field's background drawable, so no default border or underline is drawn.
 */
using Android.Content;
using Android.Graphics.Drawables;
using FENLEVEL.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FENLEVEL.BorderlessEntry), typeof(BorderlessEntryRenderer))]

namespace FENLEVEL.Droid
{
    public class BorderlessEntryRenderer : EntryRenderer
    {
        public BorderlessEntryRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            // This runs only on first attachment; the base call must come first because it creates
            // Control.
            if (e.OldElement == null)
            {
                Control.Background = null;
            }
        }
    }
}
