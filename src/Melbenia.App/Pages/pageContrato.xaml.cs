/*
 * Shows one contract with its attached files, opens a signing page for it, and downloads and opens
 * a chosen file. The page is its own binding context for IsBusy, while the contract drives the
 * details stack and the file list. One DownloadPdf instance is shared: OnAppearing uses it to
 * delete the default-named file from the cache folder, and the download handler uses it to save
 * and then open a file.
 */
namespace Melbenia.App.Pages
{
    using Melbenia.App.Model;
    using Melbenia.App.Resources;
    using Melbenia.App.Utilities;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageContrato : ContentPage
    {
        #region ATRIBUTOS PUBLICOS

        /// <summary>
        /// Backed by IsBusyProperty, so bindings against the page see changes; the binding mode
        /// defaults to two-way.
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(pageContrato), false, BindingMode.TwoWay);

        private DownloadPdf _downloadPdf = new DownloadPdf();

        #endregion

        #region INICIALIZACION DE PAGINA
        public pageContrato(Contrato contrato)
        {
            InitializeComponent();
            Title = Resources_Contratos.titleContratoInfo.ToLower();
            // Page-level bindings such as IsBusy resolve against the page itself, while
            // stackContrato gets the contract so its children bind to contract fields.
            BindingContext = this;
            stackContrato.BindingContext = contrato;
            listViewFileIcons.ItemsSource = contrato.listaFiles;
        }
        #endregion

        #region EVENTOS BOTONERAS DE ACCESO

        private async void FirmarContrato(object sender, EventArgs e)
        {
            // The button's CommandParameter is expected to hold the Contrato to sign.
            var firma = new pageFirmaWebViewJS((Contrato)(sender as Button).CommandParameter);
            
            await Navigation.PushAsync(firma);
        }

        private async void DownloadFile_Clicked(object sender, EventArgs e)
        {
            IsBusy = true;

            lblError.Text = Resources_Nominas.txtDescargando.ToLower();
            lblError.IsVisible = true;

            // The cast comes before the null check, so a parameter of another type throws instead
            // of reaching the alert.
            var itemSelected = (ContratoFile)(sender as Button).CommandParameter;

            if (itemSelected == null || string.IsNullOrWhiteSpace(itemSelected.ruta))
            {
                await DisplayAlert(AppResources.msgError, Resources_Contratos.msgErrorDownloadFail, AppResources.msgVale.ToLower());
            }
            else
            {
                // SaveFile returns the local path, and a null or empty path counts as a failed
                // download.
                var ruta = await _downloadPdf.SaveFile(itemSelected.ruta, itemSelected.FileName);

                if (String.IsNullOrEmpty(ruta))
                {
                    await DisplayAlert(Resources_Contratos.titleContratos.ToLower(), Resources_Contratos.msgErrorDownloadFail.ToLower(), AppResources.msgVale.ToLower());
                }
                else if (!String.IsNullOrEmpty(ruta))
                {
                    _downloadPdf.OpenDownloadFile(ruta);
                }
               
            }

            // Runs after either branch, so the label and busy flag reset unless an exception
            // escapes first.
            lblError.IsVisible = false;

            IsBusy = false;
        }

        protected override async void OnAppearing()
        {

            base.OnAppearing();

            var Folder = "cache";
            var FileName = _downloadPdf._fileNameDefault;
            try
            {
                // Any exception from the removal is swallowed, so the page still appears.
                await _downloadPdf.RemoveFile(Folder, FileName);
            }
            catch { }

        }

        #endregion
    }
}
