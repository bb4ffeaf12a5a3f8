/*
 * Loads one contract's signing web page into a WebView, but only after checking that the page
 * answers. The constructor builds the URL from the user's DNI/NIE, the contract number, the
 * branch's database directory and a mobile flag, then starts the asynchronous check. A successful
 * response loads the URL into the WebView; a WebException shows an error alert instead. IsBusy is
 * raised and cleared by the WebView navigation events, and is also cleared when the check ends.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageFirmaWebView : ContentPage
    {
        readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(propertyName: "IsBusy",
                                    returnType: typeof(bool),
                                    declaringType: typeof(pageFirmaWebView),
                                    defaultValue: false,
                                    BindingMode.OneWay);
        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        App app = Xamarin.Forms.Application.Current as App;

        private Contrato _file = new Contrato();
        private String _url;

        public pageFirmaWebView(Contrato file)
        {
            InitializeComponent();
            // The page is its own binding context, so XAML bindings resolve against IsBusy here.
            BindingContext = this;

            _file = file;

            // The directory is looked up from the app's current sede and sent as DELEGACION.
            var base_datos = DelegacionesBaseDatos.GetDirectorioContratosByBaseDatos(app.sede);

            _url = RestService.UrlServidor("https://intranet.example/trabajadores/FirmaOTP/Recopilar.aspx?DNI=") + Data.datosPersonales.DNINIE + "&NUMCONTRATO=" + file.numContrato.ToString() + "&DELEGACION=" + base_datos + "&MOVIL=SI";
            // This is async void and not awaited, so the constructor returns before the check
            // completes.
            CheckUrlExist();
        }
        
        public async void CheckUrlExist()
        {
            try
            {
                // The response only proves the page can be reached and is disposed at once; only
                // WebException is handled below.
                using var res = await WebRequest.Create(_url).GetResponseAsync();
                ShowUrl();
            }
            catch (WebException ex)
            {
                Console.WriteLine(String.Format("URL WebException : {0} {1} {2}", ex.Message, Environment.NewLine, _url));

                // This only adds a log line; the alert is shown either way.
                if (ex.Message.Contains("remote name could not be resolved"))
                {
                    Console.WriteLine(String.Format("Url is Invalid {0}", _url));
                }

                await DisplayAlert(AppResources.msgError, Resources_Contratos.msgErrorDownloadFail, AppResources.msgVale);
            }
            finally
            {
                // Runs on both success and failure.
                IsBusy = false;
            }
        }

        //Si se puede contactar con la Web
        private void ShowUrl()
        {
            firmaWebView.Source = _url;
        }

        /// <summary>
        /// A blocking version of the same check, giving true or false instead of showing an alert.
        /// </summary>
        private bool CheckUrlResponse()
        {
            try
            {
                using var res = WebRequest.Create(_url).GetResponse();
                return true;
            }
            catch (WebException ex)
            {
                Console.WriteLine(ex.Message);

                if (ex.Message.Contains("remote name could not be resolved"))
                {
                    Console.WriteLine(String.Format("Url is Invalid : {0}", _url));
                }
            }
            return false;
        }

        void webviewNavigating(System.Object sender, Xamarin.Forms.WebNavigatingEventArgs e)
        {
            // Stays true from the start of each WebView navigation until webviewNavigated clears
            // it.
            IsBusy = true;
        }

        void webviewNavigated(System.Object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            IsBusy = false;
        }
    }
}
