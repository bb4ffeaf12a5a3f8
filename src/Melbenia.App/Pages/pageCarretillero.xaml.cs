/*
 * Lets the user pick a file, keeps its bytes in memory and writes them to the "cache" storage
 * folder, checks that it is a PDF within a size range, and uploads it as multipart form data.
 * SelectFile_Clicked fills the shared fields _fileName and _fileData, IsFileValid reads them, and
 * UploadFile_Clicked sends them along with app.sede and app.idCV. ShowUpload switches between the
 * picker panel and the upload panel. Returning to the picker sets _fileData to null, so another
 * upload needs a new pick.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Xamarin.Essentials;
using System.IO;
using Melbenia.App.Resources;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageCarretillero : ContentPage
    {
        /// <summary>
        /// In-memory copy of the picked file's bytes; null means nothing is ready to upload.
        /// </summary>
        private Stream _fileData;
        private string _fileName;

        private App app = Application.Current as App;
        private readonly Services.IFileService _fileService = DependencyService.Get<Services.IFileService>();

        /// <summary>
        /// Defaults to false and binds two-way, so the XAML can show a busy state while an upload
        /// runs.
        /// </summary>
        private BindableProperty IsBusyProperty =
        BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(pageCarretillero), false, BindingMode.TwoWay);

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public pageCarretillero()
        {
            InitializeComponent();
            // The page is its own binding context, which lets the XAML bind to IsBusy.
            BindingContext = this;
        }
        private async void SelectFile_Clicked(object senderBtn, EventArgs e)
        {
            try
            {
                // The name is cleared before picking. If the picker returns null, nothing else
                // changes.
                _fileName = "";

                var file = await FilePicker.PickAsync();

                if (file != null)
                {
                    var filename = file.FileName;
                    _fileName = filename;

                    using Stream fileData = await file.OpenReadAsync();

                    // Only a non-empty stream is copied. Keeping the bytes in a MemoryStream
                    // leaves them readable after the using statement disposes the picker's stream.
                    if (fileData.Length > 0)
                    {
                        var bytes = Utilities.ImageHelper.StreamToByteArray(fileData);
                        File.WriteAllBytes(System.IO.Path.Combine(_fileService.GetStorageFolderPath("cache"), filename), bytes);
                        _fileData = new MemoryStream(bytes);
                    }

                    // A valid file shows the upload panel. An invalid one goes back to the picker
                    // and drops _fileData.
                    if (await IsFileValid())
                        ShowUpload(true);
                    else
                        ShowUpload(false);
                }


            }
            catch (Exception ex)
            {
                // Any exception while picking or copying shows the local-files-only message.
                await DisplayAlert(Resources_Carretillero.titleCarretillero, Resources_Carretillero.txtLocalFilesOnly + Environment.NewLine + Resources_Carretillero.txtCloudFilesNotAllowed, AppResources.msgVale);
                Console.WriteLine("Exception choosing file: " + ex.Message);
            }
        }

        private async void UploadFile_Clicked(object senderBtn, EventArgs e)
        {
            try
            {

                if (_fileData == null)
                {
                    await DisplayAlert(Resources_Carretillero.titleCarretillero, Resources_Carretillero.txtFiledataNull, AppResources.msgVale);
                    ShowUpload(false);
                    return;
                }

                IsBusy = true;

                lblError.Text = Resources_Carretillero.txtUploading.ToLower();
                lblError.IsVisible = true;

                MultipartFormDataContent form = new MultipartFormDataContent();
                Stream stream = new MemoryStream();
                // Rewinding _fileData before copying means a retry after a failed upload sends the
                // whole file again. The copy is rewound so StreamContent reads it from the start.
                _fileData.Position = 0;
                _fileData.CopyTo(stream);
                stream.Position = 0;

                // Both the form field name and the file name are sent wrapped in literal quotes.
                form.Add(new StreamContent(stream), "\"file\"", "\"" + _fileName + "\"");

                // Any result of zero or more counts as success. A failure keeps the file selected
                // so the user can retry.
                if (await Services.Data.UploadFileCarretillero(form, app.sede, app.idCV) >= 0)
                {
                    await DisplayAlert(Resources_Carretillero.titleCarretillero, Resources_Carretillero.txtUploadCompleted, AppResources.msgVale);
                    ShowUpload(false);
                }
                else
                {
                    await DisplayAlert(Resources_Carretillero.titleCarretillero, Resources_Carretillero.txtUploadError, AppResources.msgVale);
                }

                lblError.IsVisible = false;
                IsBusy = false;

            }
            catch (Exception)
            {
                // Restores the UI state that the normal path would have reset.
                lblError.IsVisible = false;
                IsBusy = false;
                await DisplayAlert(Resources_Carretillero.titleCarretillero, Resources_Carretillero.txtUploadError, AppResources.msgVale);
            }
        }

        private void ClearFile_Clicked(object senderBtn, EventArgs e)
        {
            ShowUpload(false);
        }

        private void ShowUpload(bool upload)
        {
            if (upload)
            {
                stackFilePicker.IsVisible = false;
                stackUploadFile.IsVisible = true;
            }
            else
            {
                stackFilePicker.IsVisible = true;
                stackUploadFile.IsVisible = false;
                _fileData = null;
            }
        }

        private async System.Threading.Tasks.Task<bool> IsFileValid()
        {
            // The check ignores case, so "A.PDF" passes. An empty name has an empty extension and
            // is rejected.
            if (Path.GetExtension(_fileName).ToLower() != ".pdf")
            {
                await DisplayAlert(Resources_Carretillero.titleCarretillero, Resources_Carretillero.errorPdfOnly, AppResources.msgVale);
                return false;
            }

            long fileSize = 0;
            // The size stays 0 when there is no stream or it cannot seek, so the minimum-size
            // check rejects the file.
            if (_fileData != null && _fileData.CanSeek)
                fileSize = _fileData.Length;

            // Sizes from 1 to 11,000,000 bytes pass. For example, a 12,000,000-byte file is
            // rejected here.
            if (fileSize > 11000000)
            {
                await DisplayAlert(Resources_Acreditaciones_Profesionales.title, Resources_Carretillero.errorFileSizeMax, AppResources.msgVale);
                return false;
            }
            if (fileSize <= 0)
            {
                await DisplayAlert(Resources_Acreditaciones_Profesionales.title, Resources_Carretillero.errorFileSizeMin, AppResources.msgVale);
                return false;
            }

            return true;
        }
    }
}
