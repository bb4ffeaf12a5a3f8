/*
 * Shows the user's contracts in two tabs, one for fully signed and one for pending. Each time the
 * page appears it either loads the list directly or first asks Data.LoadFirmarModelo145 whether a
 * form must be completed. If it must, the form opens in a pushed web view; otherwise InitList
 * loads the list. Failed loads are counted in _errorLoading and retried until the third failure,
 * which shows an error with a retry button. Every stage clears the tabs through RemoveChildren
 * before adding its own page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melbenia.App.CustomRenderers;
using Melbenia.App.Helpers;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageContratos : ExtendedTabbedPage
    {
        /// <summary>
        /// Failure counter shared by InitList's recursive retries and reset to 0 by CheckModelo145
        /// and the retry button. Starting from 0, failures 1 and 2 retry and failure 3 shows the
        /// error view.
        /// </summary>
        int _errorLoading;
        App app = Application.Current as App;

        /// <summary>
        /// Filled by GetListContratosByFirmado and read by InitTabs to build the two tabs.
        /// </summary>
        List<Model.Contrato> _firmadosList = new List<Model.Contrato>();
        List<Model.Contrato> _pendientesList = new List<Model.Contrato>();

        public pageContratos ()
		{
			InitializeComponent ();
		}

        public async void CheckModelo145()
        {
            // A loading tab is shown while the form check is awaited.
            RemoveChildren();
            Children.Add(new pageLoading(true));
            int idModelo = await Data.LoadFirmarModelo145(Data.datosPersonales.DNINIE);
            // The form opens only when the returned id is positive and the personal-data flag is
            // set. An id of zero or less, or a false flag, goes straight to the list load.
            if (idModelo > 0 && Data.datosPersonales.modelo145)
            {
                // Mostramos un mensaje
                await DisplayAlert(Resources_Modelo145.title.ToLower(), Resources_Modelo145.msgCompletarParaContinuar.ToLower(), AppResources.msgVale.ToLower());
                // Derived from app.sede and sent as the DELEGACION query value, next to the DNI,
                // the form id and the current year.
                string dlg = DelegacionesBaseDatos.GetDirectorioContratosByBaseDatos(app.sede);
                var w = new pageModelo145WebView(RestService.UrlServidor("https://intranet.empresa.example/trabajadores/modelo145/asistente145.aspx?DNI=") + Data.datosPersonales.DNINIE + "&DELEGACION=" + dlg + "&IDMODELO=" + idModelo + "&ANO=" + DateTime.Now.Year);
                await Navigation.PushAsync(w);
            }
            else
            {
                RemoveChildren();
                // Reset before loading so that earlier failures don't shorten the retries.
                _errorLoading = 0;
                InitList();
            }
        }

        /// <summary>
        /// Cargamos la lista completa
        /// </summary>
        async void InitList()
        {
            RemoveChildren();
            pageLoading page = new pageLoading(true);
            Children.Add(page);
            // The binding context points at the loading page so its busy state can be driven from
            // here.
            BindingContext = page;

            int result = await Data.LoadContratosDisponibles(app.sede, app.idCV);
            // Any non-negative result counts as success and a negative one as failure.
            if (result >= 0)
            {
                GetListContratosByFirmado();
            }
            else
            {
                _errorLoading++;
                if (_errorLoading < 3)
                {
                    // The recursive call rebuilds a fresh loading page on each attempt.
                    InitList();
                }
                else
                {
                    // Error en la carga
                    Label labelError = new Label
                    {
                        Text = Resources_Mutuas.errorCargarDatos.ToLower(),
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        FontSize = 18
                    };

                    LowercaseButton button = new LowercaseButton
                    {
                        Text = AppResources.msgReintentarConexion.ToLower(),
                        BackgroundColor = Color.FromHex("#F3C43C"),
                        TextColor = Color.White,
                        CornerRadius = 0,
                        FontSize = 18,
                        Margin = new Thickness(0, 20, 0, 0)
                    };

                    button.Clicked += OnButtonClicked;

                    // The spinner is looked up by name inside the loading page's layout and
                    // replaced with the error label and the retry button.
                    page.IsBusy = false;
                    StackLayout indicator = page.FindByName("stackIndicator") as StackLayout;
                    ActivityIndicator load = page.FindByName("loadingIndicator") as ActivityIndicator;

                    indicator.Children.Remove(load);
                    indicator.Children.Add(labelError);
                    indicator.Children.Add(button);
                }
            }
        }

        void OnButtonClicked(object sender, EventArgs e)
        {
            _errorLoading = 0;
            InitList();
        }

        /// <summary>
        /// Separamos la lista de contratos según estén firmados o no.
        /// Los ordenamos de manera descendente y los añadimos una pestaña con cada uno.
        /// </summary>
        void GetListContratosByFirmado()
        {
            RemoveChildren();
            pageLoading page = new pageLoading(true);
            Children.Add(page);
            _firmadosList = Data.contratosDisponibles.Where(x => x.todoFirmado.ToString().ToUpper().Equals("TRUE")).OrderByDescending(item => item.fInicio).ToList();
            _pendientesList = Data.contratosDisponibles.Where(x => !x.todoFirmado.ToString().ToUpper().Equals("TRUE")).OrderByDescending(item => item.fInicio).ToList();
            InitTabs();
        }

        void InitTabs()
        {
            RemoveChildren();
            // Signed is added first and pending second, and the tab selection below depends on
            // that order.
            Children.Add(new pageContratosList(_firmadosList, Resources_Contratos.titleContratosFirmados.ToLower(), Resources_Contratos.iconContratosFirmados));
            Children.Add(new pageContratosList(_pendientesList, Resources_Contratos.titleContratosPendientes.ToLower(), Resources_Contratos.iconContratosPendientes));
            if (_pendientesList != null && _pendientesList.Count > 0)
            {
                // Moving the enumerator twice lands on the second child, the pending tab, which
                // becomes current only when it has items.
                var children = Children.GetEnumerator();
                children.MoveNext();
                children.MoveNext();
                CurrentPage = children.Current;
            }
        }

        public void RemoveChildren()
        {
            try
            {
                // The count is captured before the loop and index 0 is always removed, so the
                // shrinking collection is emptied without skipping tabs. Any exception is
                // swallowed, which can leave some tabs behind.
                int childrenCount = Children.Count;
                for (int i = 0; i < childrenCount; i++)
                {
                    Children.RemoveAt(0);
                }
            }
            catch (Exception)
            {

            }
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            // The confirmation runs later on the main thread while true is returned at once, which
            // consumes the back press. After a yes the app is closed only on Android.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
                {
                    // Close Program
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        DependencyService.Get<IAndroidMethods>().CloseApp();
                    }
                }
            });

            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, including the return from the form's web view, so the
            // check path repeats until the flag is set.
            if (Data.isCheckedModelo145)
            {
                InitList();
            }
            else
            {
                CheckModelo145();
            }
        }
    }
}
