/*
 * Shows one PRL course's Moodle quiz in a web view. It logs in through the query string, hides
 * site chrome with injected scripts and can move on to the signing page. OnAppearing starts the
 * load each time the page shows. The navigating and navigated handlers then drive IsBusy and the
 * redirects. With goFirma set, the first finished load that is not the signing page redirects
 * there once.
 */
using Melbenia.App.CustomRenderers;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages.CursosPrl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageCursosPrlWebViewTest : ContentPage
    {
        public Func<string, Task<string>> EvaluateJavascript { get; set; }
        BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pageCursosPrlWebViewTest), false, BindingMode.OneWay);
        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        private App app = (Application.Current as App);

        CursoPrl _cursoPrl;
        /// <summary>
        /// True while a redirect to the signing page is still pending. It is cleared before that
        /// redirect, so the redirect happens once.
        /// </summary>
        bool _goFirma;

        public pageCursosPrlWebViewTest(CursoPrl cursoPrl, bool goFirma)
        {
            InitializeComponent();

            BindingContext = this;
            _cursoPrl = cursoPrl;
            Title = _cursoPrl.fullname.ToLower();

            _goFirma = false;

            if (goFirma)
            {
                _goFirma = goFirma;
            }
        }

        async void DoLoginMoodle()
        {
            try
            {
                // The course id is the text after the last '=', so '...view.php?id=42' gives '42'.
                // With no '=', LastIndexOf returns -1 and the whole URL is used.
                string courseId = _cursoPrl.testUrl.Substring(_cursoPrl.testUrl.LastIndexOf("=") + 1);
                // Email and password are escaped into the query string, and a null value becomes
                // empty. Assigning a string to Source starts the navigation.
                wvMoodle.Source = Services.RestService.UrlServidor("https://intranet.example/moodle/mod/quiz/view_app.php?PRLUser=") + Uri.EscapeDataString(app.email ?? "") + "&PRLPass=" + Uri.EscapeDataString(app.pwd ?? "") + "&id=" + courseId;
            }
            catch(Exception ex)
            {
                // Any failure while building the URL, such as a null testUrl, ends in an error
                // alert instead of escaping this async void method.
                await DisplayAlert(AppResources.msgError, Resources_Contratos.msgErrorDownloadFail, AppResources.msgVale);
            }
        }

        void webviewNavigating(object sender, WebNavigatingEventArgs e)
        {
            IsBusy = true;
        }

        async void webviewNavigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Url.StartsWith(Services.RestService.UrlServidor("https://intranet.example/moodle/mod/quiz/")))
            {
                // The scripts run one after another on quiz pages. EvaluateJavascript must already
                // be assigned here, or the call throws.
                await EvaluateJavascript("document.getElementsByTagName('header')[0].style.display = 'none';");
                await EvaluateJavascript("document.getElementById('page-header').style.display = 'none';");
                await EvaluateJavascript("document.getElementById('page-footer').style.display = 'none';");
                await EvaluateJavascript("document.getElementsByTagName('nav')[0].style.display = 'none';");
                await EvaluateJavascript("var my_tag = document.getElementsByTagName('input'); var count = my_tag.length; for (var i = 0; i < count; i++){ if (my_tag[i].value == 'Volver al curso') { my_tag[i].style.display = 'none'}; }");
            }

            if (e.Url.StartsWith(Services.RestService.UrlServidor("https://intranet.example/trabajadores/NDFirmarPRL.php")))
            {
                // Reaching the signing page pushes the signing view with a new, empty Contrato and
                // leaves IsBusy set.
                Contrato contrato = new Contrato();
                await Navigation.PushAsync(new pageFirmaWebViewJS(contrato));
            }
            else if (_goFirma && !e.Url.StartsWith(Services.RestService.UrlServidor("https://intranet.example/trabajadores/NDFirmarPRL.php")))
            {
                //denuevo viniendo de unos cursos que me llevan a la firma

                _goFirma = false;
                // _goFirma is cleared before this line, so the redirect happens only once. The
                // next Navigated for this URL then takes the push branch above.
                wvMoodle.Source = Services.RestService.UrlServidor("https://intranet.example/trabajadores/NDFirmarPRL.php");
            }
            else
            {
                IsBusy = false;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, so coming back from a pushed page reloads the login
            // URL.
            if (_cursoPrl != null && !String.IsNullOrEmpty(_cursoPrl.fullname))
            {
                DoLoginMoodle();
            }
            else
            {
                await DisplayAlert(AppResources.msgError, Resources_Contratos.msgErrorDownloadFail, AppResources.msgVale);
                await Navigation.PushAsync(new pageCursosPrl());
            }
        }
    }
}
