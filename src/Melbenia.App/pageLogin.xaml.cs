/*
 * Drives one page that either signs an existing user in or registers a new one. The mode comes
 * from the shared Services.Data.usuario.nuevoRegistro flag, which the constructor and each handler
 * read. The zone picker fills the city picker, and the zone or city choice sets usuario.sede. The
 * login/register button and the password-reset button both run Validate first, which rebuilds
 * usuario.listaErrores. They then call Services.Data and branch on the integer code it returns. A
 * successful login stores identity fields on the App instance and replaces the app's MainPage.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Melbenia.App.Pages;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageLogin : ContentPage
    {
        string _emailLower;

        /// <summary>
        /// Defaults the title to the login text. When usuario is flagged for a new registration, it
        /// overrides both the title and the button text, so one layout serves both modes.
        /// </summary>
        public pageLogin()
        {

            InitializeComponent();

            // Any bindings on this page resolve against the shared usuario object, which is the
            // same instance later passed to Services.Data.
            BindingContext = Services.Data.usuario;
            Title = AppResources.txtLogin.ToLower();
            _emailLower = string.Empty;

            if (Services.Data.usuario.nuevoRegistro)
            {
                btnLogin.Text = AppResources.lblRegistrarme.ToLower();
                Title = AppResources.txtRegister.ToLower();
            }
        }

        /// <summary>
        /// Runs on every city change. The guard skips the -1 index that a cleared or reset picker
        /// reports, so refilling the list from pckZonesChanged does nothing here.
        /// </summary>
        async void pckCitiesChanged(object sender, EventArgs e)
        {
            if (pckCities.SelectedIndex > -1)
            {
                string selectedValue = pckCities.Items[pckCities.SelectedIndex];

                if (Services.Data.usuario.nuevoRegistro)
                {
                    // In registration mode, the two listed cities open pageOpcionCv after an
                    // alert. Execution then continues below, so sede is still resolved for this
                    // page.
                    if (selectedValue.ToUpper() == "ZARAGOZA" || selectedValue.ToUpper() == "MARTORELL")
                    {
                        await DisplayAlert("nuevo registro", "prueba nuestro nuevo sistema para registrarte", "ok");
                        await Navigation.PushAsync(new pageOpcionCv());
                    }

                }

                // Overwrites sede with the lookup for the chosen city, replacing any value
                // pckZonesChanged set. An empty result raises the no-database alert, but focus
                // still moves on afterwards.
                Services.Data.usuario.sede=

                Utilities.DelegacionesBaseDatos.GetBaseDatosByDelegacion(selectedValue);
                if (string.IsNullOrEmpty(Services.Data.usuario.sede))
                {
                    await DisplayAlert(AppResources.msgError.ToLower(), Resources_Login.msgErrorNoDatabase.ToLower(), AppResources.msgVale.ToLower());
                }
                // Moves focus to the first text field of the active mode: DNI for registration,
                // email for login.
                if (Services.Data.usuario.nuevoRegistro)
                {
                    txtDNI.Focus();
                }
                else
                {
                    txtMail.Focus();
                }

            }
        }

        /// <summary>
        /// Refills the city picker for the chosen zone. Single-city zones set sede directly and
        /// mark hideOficinas so a city is preselected. Multi-city zones leave the selection empty,
        /// so sede is resolved later in pckCitiesChanged.
        /// </summary>
        void pckZonesChanged(object sender, EventArgs e)
        {
            // Reveals the part of the form that stays hidden until a zone is chosen.
            HideBeforeSelectetDelegacion.IsVisible = true;

            var selectedItem = pckZones.Items[pckZones.SelectedIndex];
            bool hideOficinas = false;

            // Clearing first drops the previous zone's cities. A zone the switch doesn't match
            // leaves the list empty, though it is still enabled below.
            pckCities.Items.Clear();

            switch (selectedItem)
            {
                case "Syverel":
                    pckCities.Items.Add(AppResources.lblPamplona);
                    Services.Data.usuario.sede = "IRUNA";
                    hideOficinas = true;
                    break;
                case "Lorlelia":
                    pckCities.Items.Add(AppResources.lblLogrono);
                    Services.Data.usuario.sede = "LORLELIA";
                    hideOficinas = true;
                    break;
                case "Veldedor":
                    pckCities.Items.Add(AppResources.lblBilbao);
                    pckCities.Items.Add(AppResources.lblDonosti);

                    // -1 keeps the picker unselected, so the user must pick a city, and that
                    // choice runs pckCitiesChanged to resolve sede.
                    pckCities.SelectedIndex = -1;
                    break;
                case "Calvodor":
                    pckCities.Items.Add(AppResources.lblGranollers);
                    pckCities.Items.Add(AppResources.lblMartorell);
                    pckCities.Items.Add(AppResources.lblSabadell);
                    pckCities.Items.Add(AppResources.lblSantBoi);
                    pckCities.Items.Add(AppResources.lblTarragona);

                    pckCities.SelectedIndex = -1;
                    break;
                case "Branolia":
                    pckCities.Items.Add(AppResources.lblZaragoza);
                    Services.Data.usuario.sede = "ZARAGOZA";
                    hideOficinas = true;
                    break;
                case "Briraria":
                    pckCities.Items.Add(AppResources.lblGetafe);
                    Services.Data.usuario.sede = "GETAFE";
                    hideOficinas = true;
                    break;
            }
            pckCities.IsEnabled = true;
            // For single-city zones, a selection is set in code and focus jumps straight to the
            // next text input for the current mode.
            if (hideOficinas)
            {
                pckCities.SelectedIndex = 1;
                if (Services.Data.usuario.nuevoRegistro)
                {
                    txtDNI.Focus();
                }
                else
                {
                    txtMail.Focus();
                }
            }
        }

        /// <summary>
        /// Validates with restoringPassword true, so an empty password is accepted in login mode.
        /// On success it asks for confirmation showing usuario.Email, calls ForgotPassword and maps
        /// the returned code to an alert.
        /// </summary>
        async void RestorePassword(object sender, EventArgs e)
        {
            if (!Validate(true))
            {
                if (Services.Data.usuario.listaErrores.Count > 0)
                {
                    // The alert title switches from the singular to the plural message when there
                    // is more than one error. For example, an empty zone and an empty city give
                    // two lines joined by newlines.
                    string numOfErrors = Resources_Login.msgErrorCampoObligatorio.ToLower();
                    if (Services.Data.usuario.listaErrores.Count > 1)
                    {
                        numOfErrors = Resources_Login.msgErrorCamposObligatorios.ToLower();
                    }
                    string errList = string.Join(Environment.NewLine, Services.Data.usuario.listaErrores);
                    await DisplayAlert(numOfErrors.ToLower(), errList, AppResources.msgTryAgain.ToLower());
                }
                else
                {
                    await DisplayAlert(Resources_Login.msgErrorCampoObligatorio.ToLower(), AppResources.msgErrorNoIdentificado.ToLower(), AppResources.msgTryAgain.ToLower());
                }
            }
            else
            {
                bool answer = await DisplayAlert(Resources_Login.titleResetPassword.ToLower(), Resources_Login.txtResetPassword.ToLower() + " " + Services.Data.usuario.Email + Environment.NewLine + Environment.NewLine + Resources_Login.txtContinuar.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower());
                if (answer)
                {
                    // Both buttons are disabled and relabelled while the request runs, so a second
                    // tap can't start another reset. They are restored after the switch whatever
                    // code came back.
                    btnRestorePassword.Text = AppResources.btnEspere.ToLower();
                    btnLogin.IsEnabled = false;
                    btnRestorePassword.IsEnabled = false;

                    // 0 clears and refocuses the password. -2 and -3 show an error and clear the
                    // password. -1, -4 and -6 show an error and pop this page. Any other value
                    // shows nothing and only restores the buttons.
                    switch (await Services.Data.ForgotPassword(Services.Data.usuario))
                    {
                        case 0:
                            await DisplayAlert(AppResources.msgBien.ToLower(), AppResources.msgPasswordRestored.ToLower(), AppResources.msgVale.ToLower());
                            txtPassword.Text = "";
                            txtPassword.Focus();
                            break;
                        case -1:
                            await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgErrorRemoteHost.ToLower() + Environment.NewLine + AppResources.msgTryAgainLater.ToLower(), AppResources.msgVale.ToLower());
                            //No hay respuesta de la base de datos.
                            await Navigation.PopAsync();
                            break;
                        case -2:
                            await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgErrorEmailNoEncontrado.ToLower(), AppResources.msgVale.ToLower());
                            txtPassword.Text = "";
                            break;
                        case -3:
                            await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgErrorMailNoEnviado.ToLower(), AppResources.msgVale.ToLower());
                            txtPassword.Text = "";
                            break;
                        case -4:
                            await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgErrorNoIdentificado.ToLower(), AppResources.msgVale.ToLower());
                            await Navigation.PopAsync();
                            break;
                        case -6:
                            await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgErrorUsuarioBorrado.ToLower(), AppResources.msgVale.ToLower());
                            await Navigation.PopAsync();
                            break;
                    }
                    btnRestorePassword.Text = AppResources.btnForgotPassword.ToLower();
                    btnLogin.IsEnabled = true;
                    btnRestorePassword.IsEnabled = true;
                }

            }
        }

        /// <summary>
        /// Handler for the main button. Invalid input shows the collected errors and focuses the
        /// first empty field. Valid input either registers through TryRegister and may then log in,
        /// or goes straight to PerformLogin.
        /// </summary>
        async void RegisterOrLogin(object sender, EventArgs e)
        {
            if (!Validate(false))
            {
                if (Services.Data.usuario.listaErrores.Count > 0)
                {
                    string numOfErrors = Resources_Login.msgErrorCampoObligatorio.ToLower();
                    if (Services.Data.usuario.listaErrores.Count > 1)
                    {
                        numOfErrors = Resources_Login.msgErrorCamposObligatorios.ToLower();
                    }
                    string errList = string.Join(Environment.NewLine, Services.Data.usuario.listaErrores);
                    await DisplayAlert(numOfErrors, errList, AppResources.msgTryAgain.ToLower());
                    if (Services.Data.usuario.nuevoRegistro)
                    {
                        SetFocusNuevoRegistro();
                    }
                    else
                    {
                        SetFocusInicioSesion();
                    }
                }
                else
                {
                    await DisplayAlert(Resources_Login.msgErrorCampoObligatorio.ToLower(), AppResources.msgErrorNoIdentificado.ToLower(), AppResources.msgTryAgain.ToLower());
                }
            }
            else
            {

                // Disabled to block repeat taps during the network calls.
                btnLogin.Text = AppResources.msgIniciandoEspere.ToLower();
                btnLogin.IsEnabled = false;

                if (Services.Data.usuario.nuevoRegistro)
                {
                    // Uppercases the DNI before sending, so any letters in it reach the server in
                    // one case.
                    Services.Data.usuario.DNI = Services.Data.usuario.DNI.ToUpper();
                    // TryRegister returns a user object or null, and null is handled as an
                    // unreachable host. A non-null result replaces the shared usuario, so its
                    // result field drives the branches below.
                    var result = await Services.Data.TryRegister(Services.Data.usuario);
                    if (result != null)
                    {
                        Services.Data.usuario = result;
                        if (Services.Data.usuario.result<0)
                        {
                            //(mail duplicado, usuario borrado o error al insertar)
                            if (Services.Data.usuario.result == -6)
                            {
                                await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgErrorUsuarioBorrado.ToLower(), AppResources.msgVale.ToLower());

                            }
                            else if (Services.Data.usuario.result == -2)
                            {
                                await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgMailDuplicado.ToLower(), AppResources.msgVale.ToLower());
                            }
                            else
                            {
                                await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgErrorInsertando.ToLower() + Environment.NewLine + AppResources.msgTryAgain.ToLower(), AppResources.msgVale.ToLower());
                            }
                            // After a negative result the page stays in registration mode, and the
                            // button is re-enabled so the user can correct the fields and
                            // resubmit.
                            Services.Data.usuario.nuevoRegistro = true;
                            btnLogin.Text = AppResources.lblRegistrarme.ToLower();
                            btnLogin.IsEnabled = true;
                        }
                        else
                        {
                            // 0 logs in directly. 1 alerts that the account already exists with a
                            // matching password, then logs in. 2 to 5 show an error, switch
                            // usuario to login mode and pop this page.
                            if (result.result == 0)
                            {
                                await PerformLogin();

                            }
                            else if (result.result == 1)
                            {
                                await DisplayAlert(AppResources.msgHoladenuevo.ToLower(), AppResources.msgUsuarioYaExistePasswordCorrecta.ToLower(), AppResources.msgVale.ToLower());
                                await PerformLogin();
                            }
                            else if (result.result == 2)
                            {
                                await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgUsuarioYaExistePasswordIncorrecta.ToLower(), AppResources.msgVale.ToLower());
                                Services.Data.usuario.nuevoRegistro = false;
                                await Navigation.PopAsync();
                            }
                            else if (result.result == 3)
                            {
                                await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgUsuarioEmailVacio.ToLower(), AppResources.msgVale.ToLower());
                                Services.Data.usuario.nuevoRegistro = false;
                                await Navigation.PopAsync();
                            }
                            else if (result.result == 4)
                            {
                                await DisplayAlert(AppResources.msgError, AppResources.msgUsuarioEmailIncorrecto + Utilities.Functions.ObfuscateEmail(Services.Data.usuario.Email.ToLower()), AppResources.msgVale);
                                Services.Data.usuario.nuevoRegistro = false;
                                await Navigation.PopAsync();
                            }
                            else if (result.result == 5)
                            {
                                await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgUsuarioEmailVacio.ToLower(), AppResources.msgVale.ToLower());
                                Services.Data.usuario.nuevoRegistro = false;
                                await Navigation.PopAsync();
                            }
                            // Resets the button to the login label once the register step ends.
                            // PerformLogin may already have replaced MainPage by this point.
                            btnLogin.Text = AppResources.btnLogin.ToLower();
                            btnLogin.IsEnabled = true;
                        }
                    }
                    else
                    {
                        await RemoteHostError();
                    }
                }
                else
                {
                    await PerformLogin();
                }
            }
        }

        /// <summary>
        /// Focuses the first empty field in registration order: zone, city, DNI, email, password,
        /// repeat. If every field has a value, for example when only a format check failed, focus
        /// stays where it is.
        /// </summary>
        void SetFocusNuevoRegistro()
        {
            if (string.IsNullOrEmpty((string)pckZones.SelectedItem))
            {
                pckZones.Focus();
            }
            else if (string.IsNullOrEmpty((string)pckCities.SelectedItem))
            {
                pckCities.Focus();
            }
            else if (string.IsNullOrEmpty(txtDNI.Text))
            {
                txtDNI.Focus();
            }
            else if (string.IsNullOrEmpty(txtMail.Text))
            {
                txtMail.Focus();
            }
            else if (string.IsNullOrEmpty(txtPassword.Text))
            {
                txtPassword.Focus();
            }
            else if (string.IsNullOrEmpty(txtPasswordRepeat.Text))
            {
                txtPasswordRepeat.Focus();
            }
        }

        /// <summary>
        /// Same as the registration variant, but checks only zone, city, email and password.
        /// </summary>
        void SetFocusInicioSesion()
        {
            if (string.IsNullOrEmpty((string)pckZones.SelectedItem))
            {
                pckZones.Focus();
            }
            else if (string.IsNullOrEmpty((string)pckCities.SelectedItem))
            {
                pckCities.Focus();
            }
            else if (string.IsNullOrEmpty(txtMail.Text))
            {
                txtMail.Focus();
            }
            else if (string.IsNullOrEmpty(txtPassword.Text))
            {
                txtPassword.Focus();
            }
        }

        /// <summary>
        /// Shared alert for an unreachable server. It is also used when TryRegister returns null
        /// and when the connectivity check returns -1.
        /// </summary>
        async Task RemoteHostError()
        {
            await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgErrorRemoteHost.ToLower() + Environment.NewLine + AppResources.msgTryAgainLater.ToLower(), AppResources.msgVale.ToLower());
        }

        /// <summary>
        /// Unlike RemoteHostError, the message body here keeps the resource text's original case.
        /// </summary>
        async Task NoInternetError()
        {
            await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgErrorNoInternet + Environment.NewLine + AppResources.msgTryAgain, AppResources.msgVale.ToLower());
        }

        /// <summary>
        /// Checks connectivity first and sends credentials only when the check returns 0. -1 and -2
        /// show the remote-host or no-internet alert, and other values show nothing. Unless
        /// MainPage was replaced, the button ends up relabelled and enabled.
        /// </summary>
        async Task PerformLogin()
        {
            //Hace test de conectividad y tiempo de respuesta.
            int testResult = await PermissionRequester.CheckConnectivity();

            if (testResult == -1)
            {
                await RemoteHostError();
            }
            else if (testResult == -2)
            {
                await NoInternetError();
            }
            else if (testResult == 0)
            {
               
                //Limpiar el key.
                var task = new Task(() =>
                {
                    CleanAppKeys.CleanForPerfomLogin();
                });
                task.Start();
                task.Wait();

                btnLogin.IsEnabled = false;
                // Entry text is used only when the model field is empty. Values already on
                // usuario, such as those returned by TryRegister, take priority.
                if (string.IsNullOrEmpty(Services.Data.usuario.Email))
                {
                    Services.Data.usuario.Email = txtMail.Text;
                }
                if (string.IsNullOrEmpty(Services.Data.usuario.Password))
                {
                    Services.Data.usuario.Password = txtPassword.Text;
                }

                // A positive return is used as the user id. -1, -2 and -6 have their own alerts.
                // Zero and any other negative value fall through to the generic message.
                var idNumber = await Services.Data.AreCredentialsCorrect(Services.Data.usuario);
                if (idNumber > 0)
                {
                    // isOficinaCerrada is computed from the sede stored just above, so sede must
                    // be assigned before that call. isLogged is kept as the string "true".
                    var app = Xamarin.Forms.Application.Current as App;
                    app.idCV = idNumber.ToString();
                    app.sede = Services.Data.usuario.sede;
                    app.email = Services.Data.usuario.Email;
                    app.pwd = Services.Data.usuario.Password;
                    app.isLogged = 
                    "true";
                    app.isOficinaCerrada = OficinaCerradaService.CheckOficina(app.sede);
                    Xamarin.Forms.Application.Current.MainPage = App.LoadLoadingPage();                    
                }
                else if (idNumber == -1)
                {
                    await DisplayAlert(AppResources.msgError.ToLower(), Resources_Login.msgErrorCompruebaTusDatos.ToLower(), AppResources.msgVale.ToLower());
                }
                else if (idNumber == -2)
                {
                    await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgErrorLogin.ToLower(), AppResources.msgVale.ToLower());
                    btnLogin.Text = AppResources.msgTryAgain.ToLower();
                    btnLogin.IsEnabled = true;
                }
                else if (idNumber == -6)
                {
                    await DisplayAlert(AppResources.msgError.ToLower(), AppResources.msgErrorUsuarioBorrado.ToLower(), AppResources.msgVale.ToLower());
                }
                else
                {
                    await DisplayAlert(AppResources.msgError.ToLower(), "error, inténtelo de nuevo mas tarde", AppResources.msgVale.ToLower());
                }
            }
            btnLogin.Text = AppResources.btnLogin.ToLower();
            btnLogin.IsEnabled = true;
        }

        /// <summary>
        /// Rebuilds listaErrores from scratch on each call, adding one "- "-prefixed line per
        /// failed check, and returns true only when no line was added. Zone and city are required
        /// in both modes. Registration also checks the DNI/NIE, email, password pair and both rpgd
        /// flags. Login checks the email and, unless restoringPassword is set, a non-empty
        /// password.
        /// </summary>
        bool Validate(bool restoringPassword)
        {
            Services.Data.usuario.listaErrores = new List<string>();

            if (string.IsNullOrEmpty((string)pckZones.SelectedItem))
            {
                Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorZonaVacia.ToLower());
            }
            if (string.IsNullOrEmpty((string)pckCities.SelectedItem))
            {
                Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorOficinaVacia.ToLower());
            }

            // Trim runs after the picker checks but before every text check, so leading or
            // trailing spaces don't count as content or break the email pattern.
            Trim();
            if (Services.Data.usuario.nuevoRegistro)
            {
                if (string.IsNullOrEmpty(txtDNI.Text))
                {
                    Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorDNIVacio.ToLower());
                }
                else
                {
                    // Works on a separate string, so reassigning calculoDNI leaves usuario.DNI as
                    // entered.
                    var calculoDNI = Services.Data.usuario.DNI;

                    // A 10-character value starting with X0 or Y0 loses its second character
                    // before the check, so "X01234567L" becomes "X1234567L". Other values are
                    // checked as they are.
                    if (Services.Data.usuario.DNI.Length == 10)
                    {
                        if (Services.Data.usuario.DNI.StartsWith("X0") || Services.Data.usuario.DNI.StartsWith("Y0"))
                        {
                            calculoDNI = Services.Data.usuario.DNI.Substring(0, 1) + Services.Data.usuario.DNI.Substring(2);
                        }
                    }

                    // Building NumeroNIF can throw on malformed input. A throw and an EsCorrecto
                    // of false both add the same DNI/NIE error.
                    try
                    {
                        NumeroNIF nif = new NumeroNIF(calculoDNI);

                        if (!nif.EsCorrecto)
                        {
                            Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorDNINIE.ToLower());
                        }
                    }
                    catch
                    {
                        Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorDNINIE.ToLower());
                    }
                }

                if (string.IsNullOrEmpty(txtMail.Text))
                {
                    Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorEmailVacio.ToLower());
                }
                else if (txtMail.Text.ToString().Trim().Length < 8 || !Regex.IsMatch(txtMail.Text.ToString().Trim(), @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
                {
                    Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorEmailNoValido.ToLower());
                }
                // Password checks stop at the first failure: both fields present, then at least 5
                // characters, then equality. For example, "abcd" with a matching repeat gives only
                // the length error.
                if (string.IsNullOrEmpty(txtPassword.Text) || string.IsNullOrEmpty(txtPasswordRepeat.Text))
                {
                    Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorPasswords.ToLower());
                }
                else if (txtPassword.Text.Length < 5)
                {
                    Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorPassLength.ToLower());
                }
                else if (!txtPassword.Text.Equals(txtPasswordRepeat.Text))
                {
                    Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorPasswordRepeat.ToLower());
                }
                // Both rpgd flags on usuario must be true, and each false one adds its own error
                // line.
                if (!Services.Data.usuario.rpgd1)
                {
                    Services.Data.usuario.listaErrores.Add("- " + Resources_Login.msgErrorRPGD1.ToLower());
                }
                if (!Services.Data.usuario.rpgd2)
                {
                    Services.Data.usuario.listaErrores.Add("- " + Resources_Login.msgErrorRPGD2.ToLower());
                }
            }
            else
            {
                // Login mode applies the same email rules as registration.
                if (string.IsNullOrEmpty(txtMail.Text))
                {
                    Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorEmailVacio.ToLower());
                }
                else if (txtMail.Text.ToString().Trim().Length < 8 || !Regex.IsMatch(txtMail.Text.ToString().Trim(), @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase))
                {
                    Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorEmailNoValido.ToLower());
                }
                // In login mode the password may be empty only when restoring it.
                if (string.IsNullOrEmpty(txtPassword.Text) && !restoringPassword)
                {
                    Services.Data.usuario.listaErrores.Add("- " + AppResources.msgErrorPasswordVacia.ToLower());
                }
            }
            return Services.Data.usuario.listaErrores.Count == 0;
        }

        /// <summary>
        /// Trims the four entries in place. The ?. operator keeps null text as null, and the empty
        /// catch ignores any exception raised while setting Text.
        /// </summary>
        void Trim()
        {
            try
            {
                txtMail.Text = txtMail.Text?.Trim();
                txtPassword.Text = txtPassword.Text?.Trim();
                txtPasswordRepeat.Text = txtPasswordRepeat.Text?.Trim();
                txtDNI.Text = txtDNI.Text?.Trim();
            }
            catch { }
        }

        void PckZones_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
    }
}
