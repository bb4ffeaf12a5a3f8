/*
 * Lets the worker download a job-seeker certificate PDF. The constructor builds the request URL
 * from the personal data in Data.datosPersonales and the app's sede. The button handler first
 * probes that URL, then saves the file through DownloadPdf and opens it. ShowLoading and
 * HideLoading swap the content for a busy indicator around this work, and IsBusy exposes that
 * state as a bindable property.
 */
using Melbenia.App.CustomRenderers;
using Melbenia.App.Helpers;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageJustificanteDemandaEmpleo : ContentPage
    {
        /// <summary>
        /// Bindable wrapper over IsBusyProperty, so that XAML bindings on this page are notified
        /// when the loading state changes.
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public App app = Application.Current as App;

        private BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pageJustificanteDemandaEmpleo), false, BindingMode.OneWay);

        private DownloadPdf _downloadPdf = new DownloadPdf();

        private string _urlJustificante;

        public pageJustificanteDemandaEmpleo()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against the page itself, so IsBusy can drive them.
            BindingContext = this;
            // The page starts with the content visible and the indicator hidden.
            HideLoading();

            // Query values are appended as they are. For example, apellido1 "Perez" and apellido2
            // "Lopez" give apellidos "Perez Lopez". Only the base part passes through
            // RestService.UrlServidor.
            _urlJustificante = RestService.UrlServidor("https://intranet.staffing-portal.example/trabajadores/justificante/RecogidaDatos.aspx?cv=") +
                Data.datosPersonales.codcv.ToString() +
                "&nombre=" +
                Data.datosPersonales.nombre +
                "&apellidos=" +
                Data.datosPersonales.apellido1 + " " + Data.datosPersonales.apellido2 +
                "&dni=" +
                Data.datosPersonales.DNINIE +
                "&del=" +
                app.sede;
        }

        protected override bool OnBackButtonPressed()
        {
            // The base result is discarded and true is returned below, so the page never navigates
            // back. Instead the user is asked whether to leave the app.
            base.OnBackButtonPressed();

            Device.BeginInvokeOnMainThread(async () =>
            {
                var action = await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower());
                if (action)
                {
                    // Only Android closes the app. On other platforms, confirming has no effect.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        DependencyService.Get<IAndroidMethods>().CloseApp();
                    }
                }
            });

            return true;
        }

        /// <summary>
        /// Sends a real request to the URL and returns true once any response arrives. A
        /// WebException, which also covers HTTP error statuses, shows an alert and returns false.
        /// Other exception types are not caught here. The finally block clears IsBusy but leaves
        /// the indicator views for the caller's HideLoading.
        /// </summary>
        public async Task<bool> CheckUrlExist(string pdfUrl)
        {
            try
            {
                using (var response = await WebRequest.Create(pdfUrl)
                    .GetResponseAsync())
                {
                    return true;
                }
            }
            catch (WebException ex)
            {
                Console.WriteLine(string.Format("URL WebException : {0} {1} {2}", ex.Message, Environment.NewLine, pdfUrl));
                // This check only adds an extra log line. The alert below is shown for every
                // WebException.
                if (ex.Message.Contains("remote name could not be resolved"))
                {
                    Console.WriteLine(String.Format("Url is Invalid {0}", pdfUrl));
                }

                await DisplayAlert(AppResources.msgError.ToLower(), Resources_Contratos.msgErrorDownloadFail.ToLower(), AppResources.msgVale);
                return false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Every branch ends in HideLoading, so the content reappears whether the probe, the save
        /// or the open step is the last one reached.
        /// </summary>
        private async void DownloadFile_Clicked(object sender, EventArgs e)
        {
            ShowLoading();

            var result = await CheckUrlExist(_urlJustificante);
            if (result)
            {
                var nameFile = "JustificanteDemandaEmpleo.pdf";
                var path = await _downloadPdf.SaveFile(_urlJustificante, nameFile);
                // A null or empty path from SaveFile is treated as a failed download.
                if (string.IsNullOrEmpty(path))
                {
                    await DisplayAlert(Resources_JustificanteDemandaEmpleo.title.ToLower(), Resources_Contratos.msgErrorDownloadFail.ToLower(), AppResources.msgVale.ToLower());
                    HideLoading();
                }
                else
                {
                    _downloadPdf.OpenDownloadFile(path);
                    HideLoading();
                }
            }
            else
            {
                HideLoading();
            }
        }

        /// <summary>
        /// Hides the content and shows the spinner with the downloading text in lblError.
        /// HideLoading undoes each of these steps.
        /// </summary>
        public void ShowLoading()
        {
            stackContent.IsVisible = false;

            IsBusy = true;

            stackIndicator.IsVisible = true;

            loadingIndicator.IsVisible = true;
            loadingIndicator.IsRunning = true;

            lblError.Text = Resources_JustificanteDemandaEmpleo.txtDescargando.ToLower();
            lblError.IsVisible = true;
        }

        public void HideLoading()
        {
            IsBusy = false;

            stackIndicator.IsVisible = false;
            loadingIndicator.IsVisible = false;

            lblError.IsVisible = false;

            stackContent.IsVisible = true;
        }
    }
}
