/*
 * A page that requires two switches to be turned on before it lets the user continue. Its accept
 * button appears only while both switches are on. On accept, it sets both flags on a Rpgd object
 * that was prefilled from the app's idCV and sede, and sends it through RestService.UpdateRpgd. A
 * non-negative result sets app.isLogged to "true" and replaces MainPage with the loading page; any
 * other result restores the form and shows an error. The back button asks for confirmation before
 * exiting, and only Android actually closes the app.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Melbenia.App.Resources;
using Melbenia.App.Services;
using Melbenia.App.Model;
using Melbenia.App.Helpers;
using Melbenia.App.CustomRenderers;


namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageRpgd : ContentPage, INotifyPropertyChanged
    {
        #region Variables

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
        BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pageRpgd), false);

        App app = Application.Current as App;

        Rpgd _rpgd = new Rpgd();
        #endregion

        #region Constructor

        public pageRpgd()
        {
            InitializeComponent();

            stackIndicator.IsVisible = false;
            scrollView.IsVisible = true;


            // This runs at construction, so app.idCV and app.sede must already be set when the
            // page is created.
            _rpgd.codCv = Convert.ToInt32(app.idCV);
            _rpgd.sede = app.sede;

            // The flags are not bound to the switches; only the accept handler sets them to true.
            _rpgd.rpgd1 = false;
            _rpgd.rpgd2 = false;
        }

        #endregion


        /// ---------- Metodos y Eventos ---------- ///

        private async void BtnAceptar_Clicked(object sender, EventArgs e)
        {
            scrollView.IsVisible = false;
            stackIndicator.IsVisible = true;

            _rpgd.rpgd1 = true;
            _rpgd.rpgd2 = true;

            RestService _restService = new RestService();
            int response = await _restService.UpdateRpgd(_rpgd);

            // Any non-negative response counts as success: 0 moves on, while -1 restores the form
            // and shows the alert.
            if (response >= 0)
            {
                stackIndicator.IsVisible = false;
                app.isLogged = "true";
                Application.Current.MainPage = App.LoadLoadingPage();
            }
            else
            {
                stackIndicator.IsVisible = false;
                scrollView.IsVisible = true;
                app.isLogged = "false";

                await DisplayAlert(AppResources.msgError, AppResources.msgTryAgain, AppResources.msgVale);
            }
        }

        /// <summary>
        /// This fires on every property change of either switch, not only IsToggled, and recomputes
        /// the button's visibility from both switches each time.
        /// </summary>
        private void Switch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (rpgd1Switch.IsToggled == true && rpgd2Switch.IsToggled == true)
            {
                btnAceptar.IsVisible = true;
            }
            else
            {
                btnAceptar.IsVisible = false;
            }
        }

        /// @brief Implementación del OnBackButtonPressed
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // The dialog is awaited later on the main thread because this override must return
            // synchronously. Returning true at once keeps the page open.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower());
                if (answer && Device.RuntimePlatform == "Android")
                {
                    // On other platforms, answering yes does nothing.
                    DependencyService.Get<IAndroidMethods>().CloseApp();
                }

            });
            return true;

        }

    }
}
