/*
 * Lets the user change the account email and password and then mirrors the change to Moodle. The
 * constructor and every OnAppearing call InitItem, which copies the login data held by App into a
 * single Configuracion object and binds the form to it. EditItemSaveToCollection asks for
 * confirmation and validates the edited fields into an error list. It sends the object through
 * RestService only when that list is empty, then updates the App state and calls MoodleService.
 * The other handlers keep newEmail in sync with the email switch and entry, confirm leaving the
 * app on back, and open the account deletion flow.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using Xamarin.Forms;

using System.Collections.ObjectModel;
using Xamarin.Forms.Xaml;
using Melbenia.App.Services;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Utilities;
using Melbenia.App.Helpers;
using FFImageLoading.Forms;


namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageConfiguracion : ContentPage
    {
        public bool IsToggled { get; set; }

        /// <summary>
        /// Backed by a bindable property, so bindings on the page, whose BindingContext is the page
        /// itself, are notified when it changes.
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }


        readonly BindableProperty IsBusyProperty =
                            BindableProperty.Create(propertyName: "IsBusy",
                            returnType: typeof(bool),
                            declaringType: typeof(pageConfiguracion),
                            defaultValue: false);


        /// <summary>
        /// Read for idCV, sede, email and pwd, and written back after a successful save.
        /// </summary>
        readonly App app = Xamarin.Forms.Application.Current as App;

        /// <summary>
        /// The one object edited by the form; InitItem overwrites its fields on every appearance
        /// instead of creating a new one.
        /// </summary>
        readonly Configuracion _item = new Configuracion();


        /// <summary>
        /// Filled only after the service accepts a change, just before the Moodle update.
        /// </summary>
        readonly MoodleUser _moodleUser = new MoodleUser();


        public pageConfiguracion()
        {
            InitializeComponent();
            InitItem();
        }

        #region Métodos
        /// <summary>
        /// The form is hidden and IsBusy set before the confirmation dialog, and every branch below
        /// sets IsBusy back to false and shows the form again.
        /// </summary>
        async void EditItemSaveToCollection(object sender, EventArgs e)
        {
            IsBusy = true;
            this.stackForm.IsVisible = false;
            if (await DisplayAlert(Resources_Configuracion.msgConfirmar.ToLower(), Resources_Configuracion.msgConfirmarCambios.ToLower(),
                                 AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
            {
                var hayCambios = false;
                // A fresh list on each attempt keeps errors from an earlier save from carrying
                // over.
                _item.listaErrores = new List<string>();

                _item.newEmail = _item.newEmail.Trim();
                _item.newPassword = _item.newPassword.Trim();
                _item.newPasswordConfirm = _item.newPasswordConfirm.Trim();

                //Email
                if (switchEmail.IsToggled && !_item.email.Equals(_item.newEmail))
                {
                    // The email counts as changed only when the switch is on and the trimmed value
                    // differs. Otherwise newEmail becomes empty, which later tells the success
                    // path not to touch app.email.
                    hayCambios = true;
                    _item.newEmail.Trim();
                    ValidateObject<Configuracion>.IsValidEmail(_item.newEmail, _item.listaErrores);
                }
                else
                    _item.newEmail = string.Empty;

                //Password
                if (!string.IsNullOrEmpty(_item.newPassword) || !string.IsNullOrEmpty(_item.newPasswordConfirm))
                {
                    // Reached when either password box has text. Each check appends on its own, so
                    // new "Abc12345" with an empty confirmation adds both the empty-confirmation
                    // and the mismatch messages.
                    hayCambios = true;
                    if (string.IsNullOrEmpty(_item.newPassword))
                        _item.listaErrores.Add(string.Format("{0}", "- la contraseña no puede estar vacía."));

                    if (string.IsNullOrEmpty(_item.newPasswordConfirm))
                        _item.listaErrores.Add(string.Format("{0}", "- confirmar contraseña no puede estar vacía."));

                    if (!_item.newPassword.Equals(_item.newPasswordConfirm))
                        _item.listaErrores.Add(string.Format("{0}", "- la contraseña y confirmar contraseña no son iguales."));

                    if (SpecialCarateres.checkHasSpecialCarateres(_item.newPassword))
                        _item.listaErrores.Add(string.Format("{0}", "- la contraseña no puede tener caracteres especiales, sólo números y letras."));

                    if (!ValidatePassword.checkPasswordStrong(_item.newPassword))
                        _item.listaErrores.Add(string.Format("{0}", "- la contraseña debe tener mas de 7 caracteres con mayúsculas, minúsculas y números."));
                }
                //si no ha habido ningún cambio, entonces no hay que hacer nada
                if (_item.listaErrores.Count == 0 && !hayCambios)
                {
                    // With nothing changed, this message is put in the error list so the request
                    // is skipped and the message is shown through the error path. newEmail is
                    // restored because the email branch emptied it.
                    _item.listaErrores.Add(string.Format("{0}", Resources_Configuracion.msgErrorNadaParaCambiar.ToLower()));

                    if (string.IsNullOrEmpty(_item.newEmail))
                        _item.newEmail = app.email;
                }

                if (_item.listaErrores.Count == 0)
                {
                    // A status code of zero or more is taken as success and a negative one as
                    // failure.
                    var statusCode = await new RestService().UpdateConfiguracion(_item);
                    if (statusCode >= 0)
                    {
                        // The previous email is captured before app.email is overwritten below, so
                        // Moodle receives the address the user had before this change.
                        _moodleUser.emailAnt = app.email;
                        _moodleUser.del = DelegacionesBaseDatos.GetDirectorioContratosByBaseDatos(app.sede);
                        _moodleUser.codcv = Convert.ToInt32(app.idCV);
                        _moodleUser.tipo = "Modificar";
                        // An empty newEmail means the email was not changed, so the stored address
                        // stays as it is.
                        if (!string.IsNullOrEmpty(_item.newEmail))
                        {
                            app.email = _item.newEmail;
                            Services.Data.datosPersonales.email = _item.newEmail;
                        }

                        if (!string.IsNullOrEmpty(_item.newPassword))
                        {
                            app.pwd = _item.newPassword;
                            _item.password = _item.newPassword;
                        }

                        // Resets the form to the stored email with blank password boxes.
                        _item.email = app.email;
                        _item.newEmail = app.email;
                        _item.newPassword = String.Empty;
                        _item.newPasswordConfirm = String.Empty;

                        // A result of -1 is treated as failure. The call is repeated once
                        // unchanged and then once with the previous email lowercased. The result
                        // of the last attempt is not checked, and the success alert follows either
                        // way.
                        int iCodigoMoodle = MoodleService.MoodleUpdateUser(_moodleUser);
                        if (iCodigoMoodle == -1)
                        {
                            iCodigoMoodle = MoodleService.MoodleUpdateUser(_moodleUser);
                        }

                        if (iCodigoMoodle == -1)
                        {
                            _moodleUser.emailAnt = _moodleUser.emailAnt.ToLower();
                            iCodigoMoodle = MoodleService.MoodleUpdateUser(_moodleUser);
                        }

                        await DisplayAlert(Resources_Configuracion.titleConfiguracion.ToLower(), AppResources.msgBienGeneralGuardar.ToLower(),
                                AppResources.msgVale.ToLower());

                        IsBusy = false;
                        this.stackForm.IsVisible = true;
                        // Turning the switch off fires SwitchEmail_Toggled, which puts newEmail
                        // back to app.email.
                        this.switchEmail.IsToggled = false;
                    }
                    else
                    {
                        await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgErrorInsertando.ToLower() + Environment.NewLine +
                            AppResources.msgTryAgainLater.ToLower(), AppResources.msgVale.ToLower());

                        IsBusy = false;
                        this.stackForm.IsVisible = true;
                    }
                }
                else
                {
                    // Shows the collected messages, including the nothing-to-change one, and
                    // resets the switch so the email entry is no longer counted.
                    await CrudService<Configuracion, ObservableCollection<Configuracion>>.ShowErrorFromValidate(_item.listaErrores);
                    IsBusy = false;
                    this.stackForm.IsVisible = true;
                    this.switchEmail.IsToggled = false;
                }
            }
            else
            {
                // Cancelling the confirmation restores the form and leaves all entered values
                // untouched.
                IsBusy = false;
                this.stackForm.IsVisible = true;
            }
        }

        /// <summary>
        /// Inicializa la clase configuracion
        /// </summary>
        void InitItem()
        {
            // Convert.ToInt32 requires idCV to hold a value convertible to an integer.
            _item.codcv = Convert.ToInt32(this.app.idCV);
            _item.sede = this.app.sede;
            _item.email = this.app.email;
            _item.newEmail = this.app.email;
            _item.password = this.app.pwd;
            _item.newPassword = String.Empty;
            _item.newPasswordConfirm = String.Empty;

            // The page binds to itself for IsBusy, while the form's fields bind to _item.
            this.BindingContext = this;
            this.stackForm.BindingContext = _item;


            IsBusy = false;
            this.stackForm.IsVisible = true;
        }

        #endregion

        #region Eventos
        /// <summary>
        /// Running InitItem on every appearance reloads the values from App and discards unsaved
        /// edits.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitItem();
        }

        /// <summary>
        /// Cuando se pulsa atrás
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // The dialog runs asynchronously on the main thread. Returning true stops the default
            // back navigation, and confirming closes the app only on Android.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(),
                                AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
                {
                    if (Device.RuntimePlatform == Device.Android)
                        DependencyService.Get<IAndroidMethods>().CloseApp();
                }
            });

            return true;
        }

        /// <summary>
        /// When the switch goes off, any typed address is replaced by the current one, so hidden
        /// input can't count as a change.
        /// </summary>
        private void SwitchEmail_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value == false)
                _item.newEmail = this.app.email;
        }

        /// <summary>
        /// Copies the entry's text straight into newEmail on every keystroke, independent of the
        /// form binding.
        /// </summary>
        private void EntryEmail_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            _item.newEmail = entry.Text;
        }

        async void ShowConfirmarEliminarCuenta(object sender, EventArgs e)
        {
            var confirmacion = await this.DisplayAlert("eliminar cuenta", "confirma si quieres eliminar tu cuenta de melbenia y borrar todos tus datos. si lo haces, no tendrás acceso a las ofertas de empleo" +
                    Environment.NewLine +
                    "¡recuerda que puedes volver a darte de alta cuando quieras!", "confirmar", "cancelar");

            // Only a confirmed dialog opens the page that asks for the reason for leaving;
            // cancelling does nothing.
            if (confirmacion)
                await Navigation.PushAsync(new pageMotivoBajaUsuario());
        }
        #endregion
    }
}
