using System;
using System.IO;
using Xamarin.Forms;

namespace Melbenia.App.CustomRenderers
{
    public class PdfWebView : WebView
    {
        public string Uri
        {
            get => GetValue(UriPropertyKey) as string;
            set => SetValue(UriPropertyKey, value);
        }

        public BindableProperty UriPropertyKey =
            BindableProperty.Create("Uri", typeof(string), typeof(PdfWebView), default(string));
    }
}
