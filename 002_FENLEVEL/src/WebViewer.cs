using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FENLEVEL
{
    public class WebViewer : WebView
    {
        /// <summary>
        /// Set by the platform renderer; OneWayToSource hands it on to the bound view model.
        /// </summary>
        public static readonly BindableProperty EvaluateJavascriptProperty = BindableProperty.Create(nameof(EvaluateJavascript), typeof(Func<string, Task<string>>), typeof(WebViewer), null, BindingMode.OneWayToSource);

        public Func<string, Task<string>> EvaluateJavascript
        {
            get { return (Func<string, Task<string>>)GetValue(EvaluateJavascriptProperty); }
            set { SetValue(EvaluateJavascriptProperty, value); }
        }

        public List<string> LoadUrlWhenInList { get; set; }
    }
}
