/*
 * Shows a PDF from a URL in a web view, with a busy flag that the page's own XAML binds to. The
 * web view's navigating and navigated handlers set the flag to true and then false, so it stays
 * true only while a load is in progress, and the back button is swallowed.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pagePdfWebViewIos : ContentPage
    {
        private App app = Application.Current as App;

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set
            {
                SetValue(IsBusyProperty, value);
            }
        }

        /// <summary>
        /// Two-way bindable storage behind IsBusy, false by default.
        /// </summary>
        BindableProperty IsBusyProperty = BindableProperty.Create(propertyName: "IsBusy", returnType: typeof(bool), declaringType: typeof(pagePdfWebViewIos), defaultValue: false, defaultBindingMode: BindingMode.TwoWay);

        public pagePdfWebViewIos(string pdfUrl, string pageTitle)
        {
            InitializeComponent();
            // Binding to the page itself is what lets the XAML read IsBusy.
            BindingContext = this;

            if (string.IsNullOrEmpty(pageTitle))
                Title = string.Empty;
            else
                Title = pageTitle.ToLower();


            // A null or empty URL falls back to a fixed sample document.
            if (string.IsNullOrEmpty(pdfUrl))
                pdfWebView.Source = "https://www.w3.org/WAI/ER/tests/xhtml/testfiles/resources/pdf/dummy.pdf";
            else
                pdfWebView.Source = pdfUrl;
            
            IsBusy = false;
        }

        void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            IsBusy = true;
        }

        void webviewNavigated(object sender, WebNavigatedEventArgs e)
        {
            IsBusy = false;
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // Returning true marks the press as handled, so the page is not popped, whatever the
            // base call returned.
            return true;
        }
    }
}
