/*
 * Loads the signed-in user's data when the page is built, using the email, password and sede
 * stored on the app object, and then replaces the main page. A connectivity check runs first. On
 * success, lookup lists are prepared and the page switches to either the main page or pageRpgd.
 * Every failure is raised as an exception carrying a localized message. The first failure retries
 * once; a later one shows an alert, clears stored keys and returns to the intro page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Threading.Tasks;
using Melbenia.App.Resources;
using Melbenia.App.Model;
using Melbenia.App.Utilities;
using Melbenia.App.Services;
using Melbenia.App.Pages;

namespace Melbenia.App {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageLoadingPage : ContentPage {
        /// <summary>
        /// Counts failed attempts over the page's lifetime, including retries started from
        /// TryConnectivity. It is never reset, so once it reaches 2, every later failure goes
        /// straight to the alert path.
        /// </summary>
        private int _errorLoading = 0;
        public App app = Application.Current as App;
        private bool _isLoading;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool IsLoading {
            get => _isLoading;
            private set {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    OnPropertyChanged(nameof(IsLoading));
                }
            }
        }

        /// <summary>
        /// Holds the message of the latest failure; the catch block reads it back from the
        /// exception.
        /// </summary>
        string log;

        public pageLoadingPage() {
            InitializeComponent();

            LoadUserAllData();
        }

        /// <summary>
        /// Shows the indicator and message again and restarts the load; earlier failures still
        /// count toward the limit.
        /// </summary>
        void TryConnectivity(object sender, EventArgs e) {
            loadingIndicator.IsRunning = true;
            loadingIndicator.IsVisible = true;
            lblMessage.IsVisible = true;
            LoadUserAllData();
        }

        async void LoadUserAllData() {
            lblMessage.Text = Resources_Login.msgCargandoPerfil;
            loadingIndicator.IsRunning = true;
            loadingIndicator.IsVisible = true;
            lblMessage.IsVisible = true;
            IsBusy = true;

            Usuario usr = new Usuario();
            usr.Email = app.email;
            usr.Password = app.pwd;
            usr.sede = app.sede;

            // If any of the three values is empty, nothing else runs and the indicator keeps
            // spinning with IsBusy still true.
            if (!string.IsNullOrEmpty(usr.Email) && !string.IsNullOrEmpty(usr.Password) && !string.IsNullOrEmpty(usr.sede)) {
                try {
                    int connectivity = await PermissionRequester.CheckConnectivity();
                    // Non-negative means go ahead; -1 selects the remote-host message and -2 the
                    // no-internet message.
                    if (connectivity >= 0) {
                        // Any result other than 0 counts as a remote-host failure and marks
                        // app.isLogged as "false".
                        if (await Data.LoadUserAllData(usr) == 0) {
                            Data.setNivelesInformatica();
                            Data.setListaAnosFin();

                            IsBusy = false;
                            loadingIndicator.IsRunning = false;
                            // The main page is shown only when both rpgd1 and rpgd2 are true.
                            if (Data.datosPersonales.rpgd1 && Data.datosPersonales.rpgd2)
                                Application.Current.MainPage = App.LoadMainPage();
                            else
                                Application.Current.MainPage = new pageRpgd();
                        }
                        else {
                            log = AppResources.msgErrorRemoteHost + Environment.NewLine + AppResources.msgTryAgainLater;
                            app.isLogged = "false";
                            throw new Exception(log);
                        }
                    }
                    else {
                        if (connectivity == -1)
                            log = AppResources.msgErrorRemoteHost + Environment.NewLine + AppResources.msgTryAgainLater;
                        if (connectivity == -2)
                            log = AppResources.msgErrorNoInternet + Environment.NewLine + AppResources.msgTryAgain;

                        throw new Exception(log);
                    }
                }
                catch (Exception ex) {
                    log = ex.Message;
                    _errorLoading++;
                    // Example: the first failure makes the count 1, which is below 2, so the load
                    // runs again; a second failure makes it 2 and shows the alert.
                    if (_errorLoading < 2) {
                        LoadUserAllData();
                    }
                    else {
                        await DisplayAlert(AppResources.msgError.ToLower(), log, AppResources.msgVale.ToLower());

                        IsBusy = false;
                        loadingIndicator.IsRunning = false;
                        loadingIndicator.IsVisible = false;
                        lblMessage.Text = log;
                        lblMessage.IsVisible = true;
                        lblMessage.Text = String.Empty;

                        // Waits for the keys to be cleared before the intro page replaces
                        // MainPage.
                        Task TaskCleanKeys = new Task(() => { CleanAppKeys.CleanAll(); });
                        TaskCleanKeys.Start(); TaskCleanKeys.Wait();

                        NavigationPage np = new NavigationPage(new pageIntro());
                        Application.Current.MainPage = np;
                    }
                }
            }
        }
    }
}
