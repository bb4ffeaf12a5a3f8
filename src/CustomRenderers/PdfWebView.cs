using System;
using System.IO;
using Xamarin.Forms;

namespace Melbenia.App.CustomRenderers
{
    public class PdfWebView : WebView
    {
        public string Uri
        {
            get => GetValue(UriProperty) as string;
            set => SetValue(UriProperty, value);
        }

        public static readonly BindableProperty UriProperty =
            BindableProperty.Create("Uri", typeof(string), typeof(PdfWebView), default(string));
    }
}
