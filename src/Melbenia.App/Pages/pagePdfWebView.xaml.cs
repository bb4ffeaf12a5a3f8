/*
 * Shows a PDF from a URL in a web view and tracks loading with a busy flag. The page binds to
 * itself, sets a lowercased title, and falls back to a fixed sample PDF URL when none is given;
 * the navigation handlers set the flag on start and clear it on finish.
 */
using System;
using System.IO;
using System.Net.Http;
using Melbenia.App.CustomRenderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pagePdfWebView : ContentPage
    {
        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        /// <summary>
        /// Registered as "IsBusy" with a false default and two-way binding.
        /// </summary>
        BindableProperty IsBusyProperty =
            BindableProperty.Create("IsBusy", typeof(bool), typeof(pagePdfWebView), default(bool), BindingMode.TwoWay);

        public pagePdfWebView(string pdfUrl, string pageTitle)
        {
            InitializeComponent();

            // Bindings on this page resolve against the page's own properties.
            BindingContext = this;

            if (string.IsNullOrEmpty(pageTitle))
            {
                Title = string.Empty;
            }
            else
            {
                // For example, "My Report" becomes "my report".
                Title = pageTitle.ToLower();
            }

            if (string.IsNullOrEmpty(pdfUrl))
            {
                pdfWebView.Uri = "https://www.w3.org/WAI/ER/tests/xhtml/testfiles/resources/pdf/dummy.pdf";
            }
            else
            {
                pdfWebView.Uri = pdfUrl;
            }

            IsBusy = false;
        }

        void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            // The flag stays true until webviewNavigated clears it.
            IsBusy = true;
        }

        void webviewNavigated(object sender, WebNavigatedEventArgs e)
        {
            IsBusy = false;
        }
    }
}
