/*
 * Lets the user save and open a weekly or monthly timesheet PDF, chosen by the text of the tapped
 * button's binding context. Both click handlers map that text to a PDF name through GetFileName,
 * save it with the shared DownloadPdf instance and then open it: one asks before opening, the
 * other opens at once. GetFileName also rewrites _titleShowPage, which the download prompt uses as
 * its title, so it must run before that prompt. The back button asks whether to exit, and closes
 * the app only on Android.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbenia.App.Utilities;
using System.IO;
using Melbenia.App.Helpers;
using Melbenia.App.Services;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class pagePartesHoras : ContentPage
    {
        /// <summary>
        /// Hides the inherited Page.IsBusy with a value kept in IsBusyProperty, which XAML can bind
        /// to because the page is its own binding context.
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public App app = Application.Current as App;

        /// <summary>
        /// Two-way property that defaults to false.
        /// </summary>
        private readonly BindableProperty IsBusyProperty =
        BindableProperty.Create("IsBusy", typeof(bool), typeof(pagePartesHoras), false, BindingMode.TwoWay);


        DownloadPdf _downloadPdf = new DownloadPdf();
        /// <summary>
        /// Starts as the lowercased page title. GetFileName replaces it only for the two known
        /// names, so the last known choice carries over to later taps.
        /// </summary>
        string _titleShowPage = Resources.Resources_PartesHoras.titlePartesHoras.ToLower();

        public pagePartesHoras()
        {
            InitializeComponent();

            this.BindingContext = this;
            IsBusy = false;

        }

        //Descargar parte
        async void DownloadFile_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                IsBusy = true;
                // lblError doubles as a progress label here and is hidden again in finally.
                lblError.Text = Resources.Resources_PartesHoras.txtDescargando.ToLower();
                lblError.IsVisible = true;

                var iconButton = sender as Button;

                // A null BindingContext makes ToString throw, and the catch below turns that into
                // the same error alert.
                if (iconButton == null || String.IsNullOrWhiteSpace(iconButton.BindingContext.ToString()))
                {
                    throw new Exception("No se pudo obtener el nombre del fichero");
                }

                var fileName = GetFileName(iconButton.BindingContext.ToString());

                // The same name is passed for both arguments, and a null or empty path counts as
                // failure.
                var filePath = await _downloadPdf.SaveFile(fileName, fileName);

                if (String.IsNullOrEmpty(filePath))
                {
                    throw new Exception("No se pudo obtener la ruta del fichero");
                }

                // Tapping "ParteSemanal" gives the title "parte semanal". A true result means the
                // user chose the yes option.
                var showMessage = await DisplayAlert(
                    _titleShowPage.ToLower(),
                    Resources.Resources_Contratos.msgDescargado + Environment.NewLine + Resources.Resources_Contratos.msgAskToOpen,
                    Resources.Resources_Logout.msgLogoutSi.ToLower(),
                    Resources.Resources_Logout.msgLogoutNo.ToLower());

                if (showMessage == true)
                {
                    _downloadPdf.OpenDownloadFile(filePath);
                }
            }
            catch (Exception error)
            {
                // Every exception, including the two thrown above, ends here with one generic
                // download-failure message.
                await DisplayAlert(
                Resources.AppResources.msgError.ToLower(),
                Resources.Resources_Contratos.msgErrorDownloadFail.ToLower(),
                Resources.AppResources.msgVale.ToLower());
            }

            finally
            {
                // Runs after any alert is dismissed, so the progress label and IsBusy are cleared
                // on both success and failure.
                lblError.IsVisible = false;
                IsBusy = false;
            }
        }

        //Obtener fichero
        async void ShowFile_Clicked(System.Object sender, System.EventArgs e)
        {
            // Unlike the download handler, this one opens the file without asking and reports
            // failures with alerts instead of exceptions.
            IsBusy = true;

            var iconButton = sender as Button;

            if (iconButton == null || String.IsNullOrWhiteSpace(iconButton.BindingContext.ToString()))
            {
                await DisplayAlert(
                Resources.AppResources.msgError,
                Resources.Resources_Contratos.msgErrorDownloadFail,
                Resources.AppResources.msgVale.ToLower());
            }
            else
            {
                var fileName = GetFileName(iconButton.BindingContext.ToString());

                var filePath = await _downloadPdf.SaveFile(fileName, fileName);

                if (String.IsNullOrEmpty(filePath))
                {
                    await DisplayAlert(
                    Resources.Resources_PartesHoras.titlePartesHoras.ToLower(),
                    Resources.Resources_Contratos.msgErrorDownloadFail.ToLower(),
                    Resources.AppResources.msgVale.ToLower());
                }
                else
                {

                    _downloadPdf.OpenDownloadFile(filePath);
                }
            }

            IsBusy = false;
        }

        /// <summary>
        /// "ParteMensual" returns "ParteMensualMelbenia.pdf" and sets the title to "Parte mensual".
        /// Any other text returns "Partes.pdf" and leaves the title unchanged.
        /// </summary>
        private string GetFileName(string fileName)
        {

            switch (fileName)
            {
                case "ParteSemanal":
                    _titleShowPage = "Parte semanal";
                    return "ParteSemanalMelbenia.pdf";
                case "ParteMensual":
                    _titleShowPage = "Parte mensual";
                    return "ParteMensualMelbenia.pdf";
                default:
                    return "Partes.pdf";
            }
        }

        protected override bool OnBackButtonPressed()
        {

            base.OnBackButtonPressed();

            // The override must return at once, so the exit prompt is queued on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {

                var result = await DisplayAlert(
                Resources.AppResources.titleSalir.ToLower(),
                Resources.AppResources.msgSalirApp.ToLower(),
                Resources.AppResources.msgSi.ToLower(),
                Resources.AppResources.msgNo.ToLower());

                if (result)
                {
                    // On other platforms a yes answer does nothing.
                    if (Device.RuntimePlatform == Device.Android)
                        DependencyService.Get<IAndroidMethods>().CloseApp();
                }

            });

            // Returning true consumes the back press, so the page stays open unless the app is
            // closed.
            return true;
        }
    }
}
