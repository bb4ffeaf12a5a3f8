/*
 * Shows a page from which the signed-in worker downloads a movement certificate PDF. The
 * constructor encrypts the worker's code, Base64-encodes it and URL-escapes it into the
 * certificate URL with the app's site. The download handler first probes that URL, then saves the
 * PDF through DownloadPdf and opens it. ShowLoading and HideLoading swap the content for a spinner
 * around that work. The back button asks before closing the app.
 */
using FFImageLoading.Forms;
using Melbenia.App.Helpers;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Melbenia.App.Services.Data;
using System.IO;
using Melbenia.App.Utilities;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageJustificanteCovid : ContentPage
    {
        #region Variables
        private string _urlJustificante;
        public App app = Application.Current as App;

        /// <summary>
        /// Backed by IsBusyProperty, so bindings on this page, which is its own BindingContext, see
        /// changes.
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        /// <summary>
        /// Two-way and false by default; CheckUrlExist and HideLoading reset it to false.
        /// </summary>
        BindableProperty IsBusyProperty =
          BindableProperty.Create("IsBusy", typeof(bool), typeof(pageJustificanteCovid), false, BindingMode.TwoWay);

        private readonly DownloadPdf _downloadPdf = new DownloadPdf();
        #endregion

        #region Encriptar
        readonly string _ky = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
        readonly string _iv = "REPLACE_16CH_IV!";
        string _cvencriptado = "+Lu6ogiZ3JtOmdG7BqDzj+kZGVscF8B0dMGOnplQRp8=";
        #endregion

        public pageJustificanteCovid()
        {
            InitializeComponent();
            BindingContext = this;
            // Replaces the initial ciphertext with one built from the current worker's codcv, so
            // the URL below always uses the worker's own value.
            _cvencriptado = Encrypt(datosPersonales.codcv.ToString(), _ky, _iv);
            // The Base64 text can hold '+', '/' and '=', which are escaped so they survive as a
            // query value.
            _urlJustificante = RestService.UrlServidor("https://intranet.melbenia.example/trabajadores/certCovid/CertificadoCovid.aspx?cv=") + Uri.EscapeDataString(_cvencriptado) + "&del=" + app.sede;
            // Runs after InitializeComponent because it touches the named XAML elements.
            HideLoading();
        }

        // Encriptar el parametro de la url
        public string Encrypt(string prm_text_to_encrypt, string prm_key, string prm_iv)
        {
            try
            {
                // Rijndael with a 128-bit block in CBC mode and zero padding. The key must give 32
                // ASCII bytes and the IV 16. A 5-character code is padded to one 16-byte block,
                // which gives 24 Base64 characters ending in "==".
                string sEncrypted = prm_text_to_encrypt;
                using RijndaelManaged objrij = new RijndaelManaged();
                objrij.Padding = PaddingMode.Zeros;
                objrij.Mode = CipherMode.CBC;
                objrij.KeySize = 256;
                objrij.BlockSize = 128;
                byte[] key = System.Text.Encoding.ASCII.GetBytes(prm_key);
                byte[] IV = Encoding.ASCII.GetBytes(prm_iv);
                using ICryptoTransform objtransform = objrij.CreateEncryptor(key, IV);
                byte[] encrypted;
                using MemoryStream objmemorystream = new MemoryStream();
                using CryptoStream objcryptostream = new CryptoStream(objmemorystream, objtransform, CryptoStreamMode.Write);
                byte[] toEncrypt = Encoding.ASCII.GetBytes(sEncrypted);
                objcryptostream.Write(toEncrypt, 0, toEncrypt.Length);
                objcryptostream.FlushFinalBlock();
                encrypted = objmemorystream.ToArray();
                string cvencriptado = Convert.ToBase64String(encrypted);
                return cvencriptado;
            }
            catch (Exception)
            {
                // Any failure, such as a key or IV of the wrong length, yields an empty string, so
                // the cv parameter is then empty.
                return string.Empty;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // The base result is ignored. Returning true below cancels the default back
            // navigation, while the confirmation runs later on the UI thread.
            base.OnBackButtonPressed();
            Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower());
                // On platforms other than Android a "yes" does nothing.
                if (answer && Device.RuntimePlatform == Device.Android)
                {
                    DependencyService.Get<IAndroidMethods>().CloseApp();
                }
            });
            return true;
        }

        public async Task<bool> CheckUrlExist(string pdfUrl)
        {
            try
            {
                var request = System.Net.WebRequest.Create(pdfUrl);
                // A successful response means the URL exists, and only the response is disposed. A
                // WebException, which includes unreachable hosts and error statuses, shows an
                // alert and gives false. Other exceptions reach the caller.
                using var response = await request.GetResponseAsync();
                return true;
            }
            catch (System.Net.WebException exRemote)
            {
                Console.WriteLine(String.Format("URL WebException : {0} {1} {2}", exRemote.Message, Environment.NewLine, pdfUrl));
                if (exRemote.Message.Contains("remote name could not be resolved"))
                {
                    Console.WriteLine(String.Format("Url is Invalid {0}", pdfUrl));
                }
                await DisplayAlert(AppResources.msgError.ToLower(), Resources_Contratos.msgErrorDownloadFail.ToLower(), AppResources.msgVale);
                return false;
            }
            finally
            {
                // This only clears IsBusy. The caller must still call HideLoading to restore the
                // visible content.
                IsBusy = false;
            }
        }

        private async void DownloadFile_Clicked(object sender, EventArgs e)
        {
            ShowLoading();
            // The URL is requested twice, once to probe it and once to download it.
            if (await CheckUrlExist(_urlJustificante))
            {
                string fileName = "JustificanteDesplazamientoCovid.pdf";
                string result = await _downloadPdf.SaveFile(_urlJustificante, fileName);

                // SaveFile's result is a path. An empty one means the download failed, and text
                // containing "AccessDenied" means storage permission was refused.
                if (string.IsNullOrEmpty(result))
                {
                    await DisplayAlert(Resources_JustificanteCovid.title.ToLower(), Resources_JustificanteCovid.txtJustificanteDescargaNo.ToLower(), AppResources.msgVale.ToLower());
                    HideLoading();
                }
                else if (result.Contains("AccessDenied"))
                {
                    await DisplayAlert(Resources_JustificanteCovid.title.ToLower(), AppResources.errorAccessDenied.ToLower(), AppResources.msgVale.ToLower());
                    HideLoading();
                }
                else
                {
                    _downloadPdf.OpenDownloadFile(result);
                    HideLoading();
                }
            }
            else
            {
                HideLoading();
            }
        }

        public void ShowLoading()
        {
            // Hides the content and shows the spinner and a "downloading" label, and HideLoading
            // reverses each step.
            stackContent.IsVisible = false;
            IsBusy = true;
            stackIndicator.IsVisible = true;
            loadingIndicator.IsVisible = true;
            loadingIndicator.IsRunning = true;
            lblError.Text = Resources_JustificanteCovid.txtDescargando.ToLower();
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
