/*
 * Shows a signing web page in firmaWebView and, once that page reports it is finished, replaces
 * the app's main page. The constructor builds the address from the user's DNI/NIE and the
 * directory for the current sede. It adds the contract number when a contract with a positive
 * number is given, and otherwise targets the PRL page. CheckUrlExist requests the address first
 * and loads it only if a response arrives; on a WebException it shows an error alert.
 * webviewNavigated runs CheckBtn, which reads page elements through EvaluateJavascript, marks the
 * contract signed when there is one, and calls GoPage.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net;
using Melbenia.App.Services;
using Melbenia.App.Model;
using Melbenia.App.Utilities;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Linq;
using Melbenia.App.Pages.CursosPrl;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageFirmaWebViewJS : ContentPage
    {
        /// <summary>
        /// Runs a script in the web view and returns its result as text; CheckBtn calls it after
        /// each navigation, so it has to be assigned before a page finishes loading.
        /// </summary>
        public Func<string, Task<string>> EvaluateJavascript { get; set; }
    
        /// <summary>
        /// Backed by a bindable property so the bound loading indicator updates; it is true while
        /// navigating or leaving the page, and false once a page loads or the existence check ends.
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        // Using a BindableProperty as the backing store for IsBusy .
        // This enables animation, styling, binding, etc.
        readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(pageFirmaWebViewJS), false, BindingMode.OneWay);

        private App app = App.Current as App;
        /// <summary>
        /// Stays null when no contract was given or its numContrato is zero or less; CheckBtn
        /// relies on that to skip marking a contract signed.
        /// </summary>
        private Contrato _file = null;

        private string _url;
        public pageFirmaWebViewJS(Contrato file)
        {
            InitializeComponent();
            BindingContext = this;

            string DelegacionString = DelegacionesBaseDatos.GetDirectorioContratosByBaseDatos(app.sede);

            // Example: numContrato 15 gives the contract address with NUMCONTRATO=15, DELEGACION
            // and MOVIL=SI; a null contract or 0 takes the PRL branch, which carries no contract
            // number.
            if (file != null && file.numContrato > 0)
            {
                _file = file;
                _url = RestService.UrlServidor("https://portal.example/trabajadores/FirmaOTP/Recopilar.aspx?DNI=") + Data.datosPersonales.DNINIE
                    + "&NUMCONTRATO=" + file.numContrato.ToString()
                    + "&DELEGACION=" + DelegacionString
                    + "&MOVIL=SI";
            }
            else
            {
                _url = RestService.UrlServidor("https://portal.example/trabajadores/FirmaOTP/RecopilarPRL.aspx?DNI=") + Data.datosPersonales.DNINIE 
                    +"&DELEGACION=" + DelegacionString   + "&MOVIL=SI";

            }

            // Not awaited, so the constructor returns at once and the WebView source is set later,
            // only after the request succeeds.
            CheckUrlExist();
        }

        public async void CheckUrlExist()
        {
            try
            {
                var request = WebRequest.Create(_url);
                // Any response counts as the page existing; an error status or an unresolvable
                // name throws a WebException, which skips ShowUrl and leads to the alert.
                using var response = await request.GetResponseAsync();
                ShowUrl();
            }
            catch (WebException ex)
            {
                Console.WriteLine(string.Format("URL WebException : {0} {1} {2}", ex.Message, Environment.NewLine, _url));
                if (ex.Message.Contains("remote name could not be resolved"))
                {
                    Console.WriteLine(string.Format("Url is Invalid {0}", _url));
                }
                await DisplayAlert(Resources.AppResources.msgError, Resources.Resources_Contratos.msgErrorDownloadFail, Resources.AppResources.msgVale);
            }
            finally
            {
                // Clears the indicator whether the check succeeded or failed.
                IsBusy = false;
            }
        }

        private void ShowUrl()
        {
            firmaWebView.Source = new UrlWebViewSource { Url = _url };
        }



        /// <summary>
        /// Blocking form of the same check: true on any response, false after logging a
        /// WebException; other exception types are not caught.
        /// </summary>
        private bool CheckUrlResponse()
        {
            try
            {
                var request = WebRequest.Create(_url);
                using var response = request.GetResponse();
                return true;
            }
            catch (WebException e)
            {
                Console.WriteLine(e.Message);
                if (e.Message.Contains("remote name could not be resolved"))
                {
                    Console.WriteLine( string.Format("Url is Invalid : {0}" ,_url) );
                }
            }
            return false;
        }

        void webviewNavigating(System.Object sender, Xamarin.Forms.WebNavigatingEventArgs e)
        {
            //Show the Loading Indicator
            IsBusy = true;
        }

        void webviewNavigated(System.Object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            //Hide the Loading Indicator
            IsBusy = false;

            // Every finished navigation, including the first load, checks whether the page has
            // reached a completion state.
            CheckBtn();
        }

        private async void CheckBtn()
        {
            // The script reads btnFinalizar's value only if that element exists, so pages without
            // it never match FINALIZAR.
            var jsonResult = await EvaluateJavascript("if(document.getElementById('btnFinalizar')) { document.getElementById('btnFinalizar').value; }");

            // ToUpper makes the match case-insensitive, so a value of "Finalizar" passes.
            if (!string.IsNullOrEmpty(jsonResult) && jsonResult.ToString().ToUpper().Contains("FINALIZAR"))
            {
                //Marcamos el documento al que se corresponde esta firma como firmado
                if (_file != null)
                {
                    // Both the local object and the entry with the same codContrato in
                    // Data.contratosDisponibles are marked, so the list shows it signed even if
                    // they are separate objects.
                    _file.todoFirmado = true;

                    //Marcamos el documento en la lista general de documentos
                    Data.contratosDisponibles.FirstOrDefault(c => c.codContrato == _file.codContrato).todoFirmado = true;
                }

                //Volvemos a la pagina inicial de contratos
                GoPage(new pageContratos());
            }

            // Still runs after the first branch, because GoPage is not awaited; a match here would
            // call GoPage a second time.
            var lblResult = await EvaluateJavascript("if(document.getElementById('lblFinalizar')) { document.getElementById('lblFinalizar').innerHTML; }");

            //Pantalla finalizacion firma OTP tras realizar una encuesta de satisfaccion sobre un PCD realizado previamente
            if (!string.IsNullOrEmpty(lblResult) && lblResult.ToString().ToUpper().Contains("PULSA VOLVER PARA FINALIZAR"))
            {
                //Recargamos la pantalla con los cursos PRL disponibles
                IsBusy = true;

                // Reloads the course list with the user's email, codcv and current sede before
                // pageCursosPrl is created.
                await Data.LoadCursosPrlDisponibles(Services.Data.datosPersonales.email, Services.Data.datosPersonales.codcv, app.sede);

                GoPage(new CursosPrl.pageCursosPrl());
            }
        }

        /// <summary>
        /// Metodo para redireccionar a la pagina indicada
        /// </summary>
        async void GoPage(Page page)
        {
            //Show the Loading Indicator
            IsBusy = true;

            // lblFirmaOk stays visible during the three-second delay before the main page is
            // replaced.
            lblFirmaOk.IsVisible = true;

            await Task.Delay(3000);

            // The target page becomes the Detail of a new HamburguerMenu set as
            // App.Current.MainPage, so the existing navigation stack, this page included, is
            // discarded rather than pushed onto.
            NavigationPage nav = new NavigationPage(page);

            HamburguerMenu home = new HamburguerMenu
            {
                Detail = nav
            };

            nav.BarBackgroundColor = Color.FromHex("#F3C43C");
            nav.BarTextColor = Color.FromHex("#FFF");

            App.Current.MainPage = home;
        }

    }
}
