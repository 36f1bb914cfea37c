/*
 * Wraps a page in an icon-capable navigation page that takes the page's title and icon and a
 * shared style.
 */
using FormsPlugin.Iconize;

using Xamarin.Forms;

namespace FENLEVEL
{
    public class NavView : IconNavigationPage
    {
       
        public NavView(Page root) : base(root)
        {
            // Copied once here, so later changes to the root page's Title or Icon don't reach this
            // wrapper.
            Title = root.Title;
            Icon = root.Icon;
			// A dynamic resource reference re-applies the style whenever the "NavPageStyle"
			// resource is replaced.
			SetDynamicResource(VisualElement.StyleProperty, "NavPageStyle");
        }
    }
}
