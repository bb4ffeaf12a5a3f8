/*
 * WebView subtype that exposes a JavaScript evaluator as a bindable property: a delegate that
 * takes script text and returns a task with the result.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Melbenia.App.CustomRenderers
{
    public class WebViewJS : WebView
    {
        /// <summary>
        /// OneWayToSource means a delegate assigned on the control is written out to the bound
        /// source. Its value stays null until something sets it.
        /// </summary>
        public static BindableProperty EvaluateJavascriptProperty = BindableProperty.Create("EvaluateJavascript", typeof(Func<string, Task<string>>), typeof(WebViewJS), null, BindingMode.OneWayToSource);
        public Func<string, Task<string>> EvaluateJavascript
        {
            get
            {
                return (Func<string, Task<string>>)GetValue(EvaluateJavascriptProperty);
            }
            set
            {
                SetValue(EvaluateJavascriptProperty, value);
            }
        }
    }
}
