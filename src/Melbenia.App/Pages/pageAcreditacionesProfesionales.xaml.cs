/*
 * Uploads a professional accreditation file from a Xamarin.Forms page. The user picks an
 * accreditation type from a fixed list, which copies its tipo and documento into the shared DTO
 * _newAcreditacionProfesional. Date pickers, the issuer entry and the hours entry fill in the rest
 * of the DTO. The upload button first validates the DTO and the hours, then opens the file picker,
 * checks the file's extension and size, and posts a multipart form through
 * Data.UploadFileAcreditacionProfesional together with app.sede and app.idCV. A successful upload
 * clears the form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Melbenia.App;
using Melbenia.App.Model;
using Melbenia.App.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbenia.App.Resources;
using Xamarin.Essentials;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageAcreditacionesProfesionales : ContentPage
    {
        /// <summary>
        /// Stream of the picked file, set by UploadFile_Clicked and read by IsFileValid and the
        /// multipart content; it is disposed when the upload handler's using scope ends.
        /// </summary>
        Stream _fileData;
        /// <summary>
        /// Picked file name; IsFileValid checks its extension, and it is sent as the multipart
        /// filename.
        /// </summary>
        string _fileName;
        public AcreditacionProfesional _selectedAcreditacionPersonal;

        /// <summary>
        /// Fixed accreditation types for pickerDocList: nombre is the displayed text, while tipo
        /// and documento are copied into the DTO on selection.
        /// </summary>
        List<AcreditacionProfesional> _acreditacionProfesionalList = new List<AcreditacionProfesional>
        {
            new AcreditacionProfesional { id = 1, tipo = "carretillero", nombre = "carretillero/a", documento = "Carretillero"},
            new AcreditacionProfesional { id = 2, tipo = "puentegrua", nombre = "puente grúa", documento = "Gruista"},
            new AcreditacionProfesional { id = 3, tipo = "tarjetametal20h", nombre = "tarjeta profesional del metal", documento = "Tarjeta profesionales del metal 20h"},
            new AcreditacionProfesional { id = 4, tipo = "plataformaelevadora", nombre = "plataforma elevadora", documento = "Plataforma elevadora"},
            new AcreditacionProfesional { id = 5, tipo = "manipuladoralimentos", nombre = "manipulador/a de alimentos", documento = "Manipulador de alimentos"},
            new AcreditacionProfesional { id = 6, tipo = "basicoprl", nombre = "curso básico PRL", documento = "Curso básico PRL"}
        };

        App app = Application.Current as App;
        readonly Melbenia.App.Services.IFileService _fileService = DependencyService.Get<Melbenia.App.Services.IFileService>();
        /// <summary>
        /// Backs IsBusy; the upload handler sets it to true while sending and back to false
        /// afterwards.
        /// </summary>
        BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(pageAcreditacionesProfesionales), false);

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        /// <summary>
        /// Shared form state written by the picker, date and entry handlers and sent with the
        /// upload; Clear_Form resets most of it.
        /// </summary>
        public AcreditacionProfesionalDTO _newAcreditacionProfesional = new AcreditacionProfesionalDTO();

        public pageAcreditacionesProfesionales()
        {
            InitializeComponent();

            // Binding to the page itself lets XAML bindings resolve against this page's members,
            // such as IsBusy.
            BindingContext = this;
            pickerDocList.ItemsSource = _acreditacionProfesionalList;

            pickerDocList.ItemDisplayBinding = new Binding("nombre");

            // Choosing a date writes it into the DTO right away, so the user doesn't need to leave
            // the control.
            pickerFecha.DateSelected += OnBindingContextChangedFecha;
            pickerFechaCaducidad.DateSelected += OnBindingContextChangedFechaCaducidad;
        }

        private void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            var _picker = (Picker)sender;
            // SelectedIndex is -1 when nothing is selected; in that case the DTO keeps its
            // previous tipo and documento.
            if (_picker.SelectedIndex != -1)
            {
                _selectedAcreditacionPersonal = (AcreditacionProfesional)_picker.SelectedItem;

                if (_selectedAcreditacionPersonal != null)
                {
                    _newAcreditacionProfesional.tipo = _selectedAcreditacionPersonal.tipo;
                    _newAcreditacionProfesional.documento = _selectedAcreditacionPersonal.documento;
                }
            }
        }
        async void UploadFile_Clicked(object senderBtn, EventArgs e)
        {
            try
            {
                _newAcreditacionProfesional.entidadEmisora = entryEntidadEmisora.Text;
                // Empty hours text is parsed as "0", so it passes with 0 hours; text such as "12a"
                // fails, which sets horasValidas to false and horas to 0.
                bool horasValidas = int.TryParse(string.IsNullOrEmpty(entryNumeroHoras.Text) ? "0" : entryNumeroHoras.Text, out int horas);
                _newAcreditacionProfesional.numeroHoras = horas;

                // Both checks run before the file picker opens, so the user is only asked for a
                // file once the form data passes.
                if (_newAcreditacionProfesional.IsValid && horasValidas)
                {
                    _fileName = "";

                    // PickAsync returns null when the user cancels, and in that case the handler
                    // ends without a message.
                    var _file = await FilePicker.PickAsync();
                    if (_file != null)
                    {
                        _fileName = _file.FileName;

                        // The local and the field refer to the same stream; the using declaration
                        // disposes it when this if block ends, after the upload has finished.
                        using var fileData = _fileData = await _file.OpenReadAsync();

                        // Reading Length on a stream that cannot seek throws
                        // NotSupportedException, and the outer catch reports this with the
                        // cloud-files message.
                        if (_fileData.Length > 0 && await IsFileValid())
                        {
                            try
                            {
                                if (_fileData != null && !string.IsNullOrEmpty(_newAcreditacionProfesional.tipo.ToString())
                                    && _newAcreditacionProfesional.fecha != null && !string.IsNullOrEmpty(_newAcreditacionProfesional.fecha.ToString())
                                    && !string.IsNullOrEmpty(_newAcreditacionProfesional.numeroHoras.ToString()) && !string.IsNullOrEmpty(_newAcreditacionProfesional.entidadEmisora.ToString()))
                                {
                                    // The busy flag and the "uploading" label stay visible until
                                    // the branch below finishes or the inner catch resets them.
                                    IsBusy = true;

                                    lblError.Text = Resources_Carretillero.txtUploading.ToLower();
                                    lblError.IsVisible = true;

                                    // The form-data name and filename are wrapped in explicit
                                    // quotes, which gives a single part named "file".
                                    var form = new MultipartFormDataContent {
                                        {new StreamContent(_fileData), "\"file\"", $"\"{_fileName}\"" }
                                    };

                                    int result = await Data.UploadFileAcreditacionProfesional(form, app.sede, app.idCV, _newAcreditacionProfesional);

                                    // A non-negative result from the upload call counts as
                                    // success; a negative one shows the upload error and leaves
                                    // the form filled in.
                                    if (result >= 0)
                                    {
                                        await DisplayAlert(Resources_Acreditaciones_Profesionales.title, Resources_Carretillero.txtUploadCompleted, AppResources.msgVale);
                                        Clear_Form();
                                    }
                                    else
                                    {
                                        await DisplayAlert(Resources_Acreditaciones_Profesionales.title, Resources_Carretillero.txtUploadError, AppResources.msgVale);
                                    }
                                }
                                else
                                {
                                    // With no date set, the placeholder entry is shown again so
                                    // the user can tap it to reopen the date picker.
                                    if (_newAcreditacionProfesional.fecha == null || string.IsNullOrEmpty(_newAcreditacionProfesional.fecha.ToString()))
                                    {
                                        pickerFecha.IsVisible = false;
                                        entryFecha.IsVisible = true;
                                    }

                                    await DisplayAlert(Resources_Acreditaciones_Profesionales.title, Resources_Acreditaciones_Profesionales.txtFillAllRequiredData, AppResources.msgVale);
                                }

                                // Resets the busy state after either branch; the catch below does
                                // the same before it returns.
                                lblError.IsVisible = false;
                                IsBusy = false;
                            }
                            catch (Exception ex)
                            {
                                lblError.IsVisible = false;
                                IsBusy = false;
                                await DisplayAlert(Resources_Acreditaciones_Profesionales.title, Resources_Carretillero.txtUploadError, AppResources.msgVale);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    await DisplayAlert(Resources_Acreditaciones_Profesionales.title, Resources_Carretillero.msgUncompleted, AppResources.msgVale);
                }
            }
            catch (Exception ex)
            {
                // Catches failures from the file picker, from opening the stream or from its
                // length, which the checks above don't cover.
                await DisplayAlert(Resources_Acreditaciones_Profesionales.title, Resources_Carretillero.msgUncompleted + Environment.NewLine + Resources_Carretillero.txtCloudFilesNotAllowed, AppResources.msgVale);
            }
        }

        void ClearFile_Clicked(object senderBtn, EventArgs e)
        {
            Clear_Form();
        }

        /// <summary>
        /// Empties both dates and shows their placeholder entries again, and clears the issuer and
        /// the hours; the selected type, tipo and documento stay as they are.
        /// </summary>
        void Clear_Form()
        {
            pickerFecha.IsVisible = false;
            entryFecha.IsVisible = true;
            _newAcreditacionProfesional.fecha = string.Empty;

            pickerFechaCaducidad.IsVisible = false;
            entryFechaCaducidad.IsVisible = true;
            _newAcreditacionProfesional.fechaCaducidad = string.Empty;

            entryEntidadEmisora.Text = "";
            _newAcreditacionProfesional.entidadEmisora = string.Empty;

            _newAcreditacionProfesional.numeroHoras = 0;
            entryNumeroHoras.Text = "";
        }

        /// <summary>
        /// The extension check ignores case, so "scan.PDF" passes, while ".jpeg" is rejected. A
        /// stream that cannot seek leaves length at 0 and gets the minimum-size message. The upper
        /// limit is 11,000,000 bytes.
        /// </summary>
        async System.Threading.Tasks.Task<bool> IsFileValid()
        {
            if (Path.GetExtension(_fileName).ToLower() != ".pdf" && Path.GetExtension(_fileName).ToLower() != ".jpg"
                    && Path.GetExtension(_fileName).ToLower() != ".png")
            {
                await DisplayAlert(Resources_Acreditaciones_Profesionales.title, Resources_Carretillero.errorPdfOnly, AppResources.msgVale);
                return false;
            }

            long length = 0;
            if (_fileData.CanSeek)
                length = _fileData.Length;

            if (length > 11000000)//11MB
            {
                await DisplayAlert(Resources_Acreditaciones_Profesionales.title, Resources_Carretillero.errorFileSizeMax, AppResources.msgVale);
                return false;
            }
            else if (length <= 0)
            {
                await DisplayAlert(Resources_Acreditaciones_Profesionales.title, Resources_Carretillero.errorFileSizeMin, AppResources.msgVale);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The entry acts as a placeholder: focusing it swaps in the DatePicker and focuses that
        /// picker so its dialog opens.
        /// </summary>
        void OnBindingContextFocusedEntryFecha(object sender, EventArgs e)
        {
            entryFecha.IsVisible = false;
            pickerFecha.IsVisible = true;
            pickerFecha.Focus();
        }

        void OnBindingContextFocusedEntryFechaCaducidad(object sender, EventArgs e)
        {
            entryFechaCaducidad.IsVisible = false;
            pickerFechaCaducidad.IsVisible = true;
            pickerFechaCaducidad.Focus();
        }

        /// <summary>
        /// Uses a fixed dd/MM/yyyy format with two-digit day and month and a four-digit year,
        /// unlike the DateSelected handlers, which use the culture-dependent short date.
        /// </summary>
        void GetFecha(object sender, EventArgs e)
        {
            _newAcreditacionProfesional.fecha = pickerFecha.Date.ToString("dd/MM/yyyy");
        }

        void GetFechaCaducidad(object sender, EventArgs e)
        {
            _newAcreditacionProfesional.fechaCaducidad = pickerFechaCaducidad.Date.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Runs on DateSelected and stores the date in the current culture's short date format;
        /// whichever handler writes fecha last sets the value that is sent.
        /// </summary>
        void OnBindingContextChangedFecha(object sender, DateChangedEventArgs e)
        {
            base.OnBindingContextChanged();
            var _datePicker = sender as DatePicker;

            try
            {
                _newAcreditacionProfesional.fecha = _datePicker.Date.ToShortDateString();
                // Unfocusing closes the picker once a date has been chosen.
                _datePicker.Unfocus();
            }
            catch
            {
                // DisplayAlert is not awaited, so the handler returns while the alert is still
                // showing.
                DisplayAlert(AppResources.msgError, Resources_DatosPersonales.msgErrorGeneralGuardandoDatosPersonales, AppResources.msgVale);
            }
        }

        /// <summary>
        /// Same flow as the issue-date handler, but for fechaCaducidad.
        /// </summary>
        void OnBindingContextChangedFechaCaducidad(object sender, DateChangedEventArgs e)
        {
            base.OnBindingContextChanged();
            var _datePicker = sender as DatePicker;

            try
            {
                if (string.IsNullOrEmpty(_datePicker.Date.ToShortDateString()))
                {
                    pickerFechaCaducidad.IsVisible = false;
                    entryFechaCaducidad.IsVisible = true;
                }

                _newAcreditacionProfesional.fechaCaducidad = _datePicker.Date.ToShortDateString();
                _datePicker.Unfocus();
            }
            catch
            {
                DisplayAlert(AppResources.msgError, Resources_DatosPersonales.msgErrorGeneralGuardandoDatosPersonales, AppResources.msgVale);
            }
        }
    }
}
