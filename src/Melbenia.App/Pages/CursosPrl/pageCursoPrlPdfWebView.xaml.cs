/*
 * Shows a PDF inside a web view. The constructor sets a lowercase title and points the view either
 * at a fixed sample PDF or at an address rebuilt from the id in the given URL plus the stored user
 * email and password. The Navigating and Navigated handlers switch IsBusy on and off, and since
 * the page is its own binding context, the busy indicator follows page loading. Pressing back
 * opens a dialog asking whether to leave the app.
 */
using System; 
using Melbenia.App.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages.CursosPrl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageCursoPrlPdfWebView : ContentPage
    {
        #region elements
        /// <summary>
        /// Property for maintain the state IsBusy. 
        /// Cuando es IsBusy es true muestra el indicador de ocupado, en caso de ser false oculta el indicador
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
        /// <summary>
        /// Defaults to false with one-way binding; XAML bindings to IsBusy resolve against this
        /// page because BindingContext is set to this.
        /// </summary>
        BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pageCursoPrlPdfWebView), default(bool), BindingMode.OneWay, null, null, null, null);
        App app = Xamarin.Forms.Application.Current as App;

        #endregion

        public pageCursoPrlPdfWebView(string pdfUrl, string pageTitle)
        {
            InitializeComponent();
            BindingContext = this;

            if (string.IsNullOrEmpty(pageTitle))
            {
                //No title is defined
                Title = string.Empty;
            }
            else
            {
                // Title is defined
                Title = pageTitle.ToLower();
            }

            if (string.IsNullOrEmpty(pdfUrl))
            {
                //No url is defined
                pdfWebView.Uri = "https://www.w3.org/WAI/ER/tests/xhtml/testfiles/resources/pdf/dummy.pdf";
            }
            else
            {
                //A url is defined 
                pdfWebView.Uri = GetUri(pdfUrl);
                IsBusy = false;
            }

            IsBusy = false;
        }

        private string GetUri(string pdfUrl)
        {
            string newURL = string.Empty;

            try {

                // Keeps everything after the last '=', so "view.php?id=42" gives "42"; with no
                // '=', LastIndexOf returns -1 and the whole string is used.
                string pid = pdfUrl.Substring(pdfUrl.LastIndexOf("=") + 1);
                // Email and password are escaped so characters such as '&' or '=' cannot break the
                // query string, and null values become empty strings.
                newURL = Services.RestService.UrlServidor("https://intranet.training-portal.example/moodle/pluginfile_app.php?PRLUser=") + Uri.EscapeDataString(app.email ?? "") + "&PRLPass=" + Uri.EscapeDataString(app.pwd ?? "") + "&id=" + pid;
            }
            catch (Exception){}

            // Any exception, such as app being null, leaves the empty string as the result.
            return newURL;
        }
        private void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            IsBusy = true;
        }
        private void webviewNavigated(object sender, WebNavigatedEventArgs e) 
        {
            IsBusy = false;
        } 
        
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await DisplayAlert(AppResources.titleSalir.ToLower(),AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower());
                if (result)
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        DependencyService.Get<Helpers.IAndroidMethods>().CloseApp();
                    }
                }
            });
            
            // Returning true stops the default back navigation; the dialog runs on the main
            // thread, and the app closes only on Android after a yes answer.
            return true;
        }
    }
}
