/*
 * Shows the options for one training course and drives a web view that logs into the course site.
 * OnAppearing picks which sections to show from the course's approved and signed flags, then loads
 * a login URL built from the user's email, password and course id. After each page load, scripts
 * run through EvaluateJavascript read the resource link into pdfUrl and, when the completion icon
 * matches IsEnableTestSrc, the quiz link into testUrl. The buttons then download that PDF, open
 * the test or signature page, or download the signed file at ruta. EvaluateJavascript must be
 * assigned before the first load finishes, because webviewNavigated calls it without a null check.
 */
using System;
using System.Threading.Tasks;
using Melbenia.App.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages.CursosPrl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class pageCursoPrlOpciones : ContentPage
    {
        /// <summary>
        /// Backing bindable property for IsBusy, defaulting to false. Because BindingContext is the
        /// page itself, the XAML can bind to IsBusy directly.
        /// </summary>
        BindableProperty IsBusyProperty =
            BindableProperty.Create(
                propertyName: "IsBusy",
                returnType: typeof(bool),
                declaringType: typeof(pageCursoPrlOpciones),
                defaultValue: false
            );

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        Func<string, Task<string>> _evaluateJavascript;
        /// <summary>
        /// Runs a script in the web view and returns its result as text. Callers strip surrounding
        /// double quotes, so a returned "\"abc\"" becomes abc.
        /// </summary>
        public Func<string, Task<string>> EvaluateJavascript
        {
            get { return _evaluateJavascript; }
            set { _evaluateJavascript = value; }
        }

        App app = App.Current as App;

        /// <summary>
        /// Resolved icon address. It is compared by exact string equality with the src of the first
        /// element with class smallicon to decide whether the test can be offered.
        /// </summary>
        string IsEnableTestSrc = Services.RestService.UrlServidor("https://intranet.example/moodle/theme/image.php/clean/core/1522848820/i/completion-auto-y");

        DownloadPdf _downloadPdf = new DownloadPdf();
        Model.CursoPrl _cursoPrl;

        /// <summary>
        /// Stores the course and uses its name, lower-cased, as the title. The null-conditional
        /// chain leaves the title null when there is no course.
        /// </summary>
        public pageCursoPrlOpciones(Model.CursoPrl cursoPrl)
        {
            InitializeComponent();
            BindingContext = this;

            _cursoPrl = cursoPrl;
            this.Title = _cursoPrl?.fullname?.ToLower();

            //Marcar curso al usuario
            if (_cursoPrl != null && _cursoPrl.aprobado && !_cursoPrl.firmado)
            {
                // Approved but unsigned courses get a thick red border on the signature button to
                // draw attention to it.
                btnGoFirma.BorderColor = Color.Red;
                btnGoFirma.BorderWidth = 5;
            }
        }

        void DoLoginMoodle()
        {
            // Builds the login URL as base address, escaped email, escaped password and course id.
            // A null email or password becomes an empty string. This runs only from OnAppearing
            // after the null check, so _cursoPrl is set.
            wvMoodle.Source = Services.RestService.UrlServidor("https://intranet.example/moodle/course/view_app.php?PRLUser=") + Uri.EscapeDataString(Services.Data.datosPersonales.email ?? "") + "&PRLPass=" + Uri.EscapeDataString(app.pwd ?? "") + "&id=" + _cursoPrl.courseid.ToString();
        }

        void webviewNavigating(System.Object sender, Xamarin.Forms.WebNavigatingEventArgs e)
        {
            // Set on every navigation start and cleared at the end of webviewNavigated.
            IsBusy = true;
        }

        async void webviewNavigated(System.Object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            //Guardar URL cursoPrl
            string res = (await EvaluateJavascript(@"document.getElementsByClassName('modtype_resource')[0].getElementsByTagName('a')[0].href;")).Trim('"');

            // An empty script result leaves any earlier pdfUrl in place.
            if (!string.IsNullOrEmpty(res))
            {
                _cursoPrl.pdfUrl = res;
            }            

            //Guardar URL Test del cursoPrl
            string res_isCompleted = (await EvaluateJavascript(@"document.getElementsByClassName('smallicon')[0].src;")).Trim('"');

            // The quiz link is read only when the icon matches. The test section is shown only if
            // that link is non-empty.
            if (!string.IsNullOrEmpty(res_isCompleted) && res_isCompleted.Equals(IsEnableTestSrc))
            {
                string res_testURl = (await EvaluateJavascript(@"document.getElementsByClassName('modtype_quiz')[0].getElementsByTagName('a')[0].href;")).Trim('"');

                if (!string.IsNullOrEmpty(res_testURl))
                {
                    _cursoPrl.testUrl = res_testURl;
                    stackShowTest.IsVisible = true;
                }
            }

            IsBusy = false;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Cleared by webviewNavigated once the login page triggered below has loaded.
            IsBusy = true;

            // The course must be present and have a non-empty name. Otherwise the user gets an
            // alert and is sent to the course list.
            if (_cursoPrl != null && !string.IsNullOrEmpty(_cursoPrl.fullname))
            {
                //Si el curso ya ha sido firmado, mostrar botón para descarga todos los pdfs firmados
                if(_cursoPrl.firmado)
                {
                    // A signed course swaps the test and instructions for the info text and the
                    // certificate download.
                    stackShowTest.IsVisible = false;
                    stackInstrucciones.IsVisible = false;
                    labelTxtInfo.IsVisible = true;
                    stackShowCertificado.IsVisible = true;
                }

                //Si el curso ha sido aprobado pero no firmado, mostrar botón para la firma
                if (_cursoPrl.aprobado && !_cursoPrl.firmado)
                {
                    txtInfoAprobadoNoFirmado.IsVisible = true;
                    stackGoFirma.IsVisible = true;
                }

                DoLoginMoodle();
            }
            else
            {
                await DisplayAlert(Resources.AppResources.msgError,
                                   Resources.Resources_Contratos.msgErrorDownloadFail,
                                   Resources.AppResources.msgVale);

                await Navigation.PushAsync(new pageCursosPrl());
            }
        }

        async void GoPdfButton_Clicked(System.Object sender, EventArgs e)
        {
            try
            {
                IsBusy = true;    

                string currentUrl = _cursoPrl.pdfUrl;
                // Takes the text after the last '=', so a pdfUrl ending in "?id=42" gives "42".
                // With no '=', LastIndexOf gives -1 and the whole URL is used. A null pdfUrl
                // throws here and ends in the catch alert.
                string pid = currentUrl.Substring(currentUrl.LastIndexOf("=") + 1);

                string urlPdf = Services.RestService.UrlServidor("https://intranet.example/moodle/pluginfile_app.php?PRLUser=") + Uri.EscapeDataString(app.email ?? "") + "&PRLPass=" + Uri.EscapeDataString(app.pwd ?? "") + "&id=" + pid;

                string file_name = "cursoPrl.pdf";
                // SaveFile returns a path, and the file is opened only when that path is
                // non-empty.
                var filePath = await _downloadPdf.SaveFile(urlPdf, file_name);

                if (!string.IsNullOrEmpty(filePath))
                {
                    _downloadPdf.OpenDownloadFile(filePath);
                }

                IsBusy = false;
            }
            catch(Exception)
            {
                // Any failure in building the URL, downloading or opening clears the busy state
                // and shows the download error.
                IsBusy = false;

                await DisplayAlert(Resources.AppResources.msgError,
                                   Resources.Resources_Contratos.msgErrorDownloadFail,
                                   Resources.AppResources.msgVale);
            }
        }

        async void GoTestButton_Clicked(System.Object sender, EventArgs e)
        {
            // The same page serves both flows. The flag is false for the test and true for the
            // signature.
            await Navigation.PushAsync(new pageCursosPrlWebViewTest(_cursoPrl, false));
        }

        async void GoFirmaButton_Clicked(System.Object sender, EventArgs e)
        {
            await Navigation.PushAsync(new pageCursosPrlWebViewTest(_cursoPrl, true));
        }

        //DESCARGA FICHEROS PDF FIRMADOS
        async void DownloadFile_Clicked(System.Object sender, System.EventArgs e)
        {            
            IsBusy = true;

            // A missing course or a blank ruta means there is nothing to download.
            if (_cursoPrl == null || String.IsNullOrWhiteSpace(_cursoPrl.ruta))
            {
                await DisplayAlert(Resources.AppResources.msgError,
                                   Resources.Resources_Contratos.msgErrorDownloadFail,
                                   Resources.AppResources.msgVale.ToLower());
            }
            else
            {
                // The file is named after the course, so "Curso A" becomes "Curso A.pdf".
                string fileName = _cursoPrl.fullname + ".pdf";
                var filePath = await _downloadPdf.SaveFile(_cursoPrl.ruta, fileName);

                if (String.IsNullOrEmpty(filePath))
                {
                    await DisplayAlert(Resources.Resources_CursosPrl.title.ToLower(),
                                       Resources.Resources_Contratos.msgErrorDownloadFail.ToLower(),
                                       Resources.AppResources.msgVale.ToLower());
                }
                else if (!String.IsNullOrEmpty(filePath))
                {
                    // After a successful download the user is asked whether to open it, and the
                    // file opens only on yes.
                    var resp = await DisplayAlert(Resources.Resources_CursosPrl.btnDownloadFirma,
                                                  Resources.Resources_Contratos.msgAskToOpen,
                                                  Resources.Resources_Logout.msgLogoutSi.ToLower(),
                                                  Resources.Resources_Logout.msgLogoutNo.ToLower());

                    if (resp)
                    {
                        _downloadPdf.OpenDownloadFile(filePath);
                    }
                }
            }
      
            // Reached on every path through this handler, since nothing here is inside a try.
            IsBusy = false;
        }
    }
}
