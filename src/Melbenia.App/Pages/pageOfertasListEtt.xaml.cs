/*
 * Shows the ETT-type job offers the user has not yet signed up for, taken from the shared offer
 * cache in Services.Data. When the page appears it builds the list from that cache or, if the
 * cache is empty, reloads it and retries failed loads. A switch chooses between offers from every
 * delegacion and those of the user's own, and a search box then narrows that set. Each change
 * rebuilds the list's items and the count label. Tapping an offer opens its detail page, and the
 * back button asks before closing the app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbenia.App.Model;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using Melbenia.App.Helpers;
using Melbenia.App.Resources;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageOfertasListEtt : ContentPage, ITabPage
    {
        private string _searchterm;
        /// <summary>
        /// Counts consecutive failed loads in RefreshData; it is reset to zero only in OnAppearing,
        /// so a pull-to-refresh continues the existing count.
        /// </summary>
        private int _errorLoadingOfertas;

        public string TabIcon => Resources_Ofertas.iconOfertasEtt;
        public string SelectedTabIcon => Resources_Ofertas.iconOfertasEtt;

        App app = Application.Current as App;
        /// <summary>
        /// The offers the search filter works on; both InitList and IsToggledTodasDelegacion
        /// replace this list.
        /// </summary>
        List<Oferta> _listadoOfertas = new List<Oferta>();

        public pageOfertasListEtt()
        {
            InitializeComponent();

            // XAML bindings resolve against the page's own properties.
            BindingContext = this;
            listViewItems.RefreshCommand = new Command(() => { RefreshData(); });

            InitList();
        }

        private void InitList()
        {
            buscador.IsVisible = false;
            labelNoList.IsVisible = false;
            listViewItems.IsVisible = false;

            int numOfertas = 0;

            // Keeps offers whose inscrito does not print as true, ignoring case, and whose tipo is
            // ETT.
            _listadoOfertas = Services.Data.ofertasDisponibles.Where(c => !c.inscrito.ToString().ToUpper().Equals("TRUE") && c.tipo.ToString().ToUpper().Equals("ETT")).ToList();

            if (_listadoOfertas != null && _listadoOfertas.Count > 0)
            {
                // OrderByDescending calls chained this way are stable, so fecha becomes the
                // primary key and delegacion only orders offers that share a fecha.
                listViewItems.ItemsSource = _listadoOfertas.Where(x => x.tipo.ToString().ToUpper().Equals("ETT")).OrderByDescending(item => item.delegacion).OrderByDescending(item => item.fecha);

                IsBusy = false;
                buscador.IsVisible = true;
                listViewItems.IsVisible = true;

                numOfertas = _listadoOfertas.Count();

                if (numOfertas == 1)
                {
                    labelNumOfertas.Text = string.Format("{0} oferta", numOfertas);
                }
                else
                {
                    labelNumOfertas.Text = string.Format("{0} {1}", numOfertas, Resources_Ofertas.titleOfertas.ToLower());
                }

                // Applies the delegacion switch and the current search text, which replaces the
                // items and count set above.
                var toggled = switchTodasDelegacion.IsToggled;
                IsToggledTodasDelegacion(toggled);
            }
            else
            {
                listViewItems.ItemsSource = Resources_Ofertas.msgNoOfertasList.ToLower();
                IsBusy = false;
                buscador.IsVisible = false;
                labelNoList.IsVisible = true;
            }
        }

        void EventBuscar(Object sender, TextChangedEventArgs e)
        {
            GetFilterList(e.NewTextValue);
        }

        string eliminarAcentos(string palabraConTildes)
        {
            // FormD splits an accented letter into its base letter plus a combining mark, and the
            // regex then drops every character other than ASCII letters, digits and spaces. So
            // "Málaga" becomes "MALAGA" and "01/02" becomes "0102".
            string sinAcentos = palabraConTildes.ToUpper().Normalize(System.Text.NormalizationForm.FormD);

            return Regex.Replace(sinAcentos, @"[^a-zA-Z0-9 ]+", "");
        }

        void GetFilterList(string searchterm = null)
        {
            int numOfertas = 0;
            _searchterm = searchterm;

            if (string.IsNullOrWhiteSpace(_searchterm))
            {
                listViewItems.ItemsSource = _listadoOfertas.OrderByDescending(item => item.delegacion).OrderByDescending(i => Convert.ToDateTime(i.fecha)).ToList();

                numOfertas = _listadoOfertas.Count();

                if (numOfertas == 1)
                {
                    labelNumOfertas.Text = string.Format("{0} oferta", numOfertas);
                }
                else
                {
                    labelNumOfertas.Text = string.Format("{0} {1}", numOfertas, Resources_Ofertas.titleOfertas.ToLower());
                }
            }
            else
            {
                // An offer matches when any of six fields, normalized by eliminarAcentos, contains
                // the normalized term, so typing "malaga" finds "Málaga".
                listViewItems.ItemsSource = _listadoOfertas.Where(c => { return eliminarAcentos(c.fecha.ToString()).Contains(eliminarAcentos(_searchterm.ToString())) || eliminarAcentos(c.puestoVacante.ToString()).Contains(eliminarAcentos(_searchterm.ToString())) || eliminarAcentos(c.delegacion.ToString()).Contains(eliminarAcentos(_searchterm.ToString())) || eliminarAcentos(c.tipo.ToString()).Contains(eliminarAcentos(_searchterm.ToString())) || eliminarAcentos(c.inscrito.ToString()).Contains(eliminarAcentos(_searchterm.ToString())) || eliminarAcentos(c.ubicacion.ToString()).Contains(eliminarAcentos(_searchterm.ToString())); }).OrderByDescending(item => item.delegacion).OrderByDescending(i => i.fecha).ToList();

                // The count is read back from the filtered items rather than from the unfiltered
                // list.
                numOfertas = listViewItems.ItemsSource.Cast<Oferta>().Count();

                if (numOfertas == 1)
                {
                    labelNumOfertas.Text = string.Format("{0} oferta", numOfertas);
                }
                else
                {
                    labelNumOfertas.Text = string.Format("{0} {1}", numOfertas, Resources_Ofertas.titleOfertas.ToLower());
                }
            }
        }

        async void showItemPage(Object sender, EventArgs e)
        {
            Oferta oferta = (Oferta)(sender as Button).CommandParameter;
            // The button's CommandParameter carries the offer bound to its row.
            await Navigation.PushAsync(new pageOferta(oferta));
        }

        async void listViewItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            Oferta oferta = (e.SelectedItem as Oferta);
            // Clearing the selection lets the same row be tapped again; it raises this event once
            // more with null, which the check above ignores.
            listViewItems.SelectedItem = null;
            await Navigation.PushAsync(new pageOferta(oferta));
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            // The dialog runs asynchronously, so the method cannot wait for the answer. Returning
            // true consumes the back press whatever the user chooses.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Muestra el diálogo con el mensaje, botón de confirmar y botón de cancelar
                bool answer = await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower());

                // En caso de que el usuario acepte salir de la aplicación, la cierra
                if (answer && Device.RuntimePlatform == Device.Android)
                {
                    // Cierra la app
                    DependencyService.Get<IAndroidMethods>().CloseApp();
                }
            });

            return true;
        }

        void TodasSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            IsToggledTodasDelegacion(e.Value);
        }

        void IsToggledTodasDelegacion(bool toggled)
        {
            _listadoOfertas = new List<Oferta>();

            if (toggled)
            {
                // Switch on: every unregistered ETT offer, whatever its delegacion.
                _listadoOfertas = Services.Data.ofertasDisponibles.Where(c => !c.inscrito.ToString().ToUpper().Equals("TRUE") && c.tipo.ToUpper().Equals("ETT")).ToList();
            }
            else
            {
                // Switch off: only offers whose delegacion matches, ignoring case, the one mapped
                // from the app's sede.
                string delegacion = DelegacionesBaseDatos.GetDelegacionByBaseDatos(app.sede.ToUpper());

                foreach (Oferta item in Services.Data.ofertasDisponibles)
                {
                    if (item.delegacion.ToUpper().Equals(delegacion.ToUpper()) && !item.inscrito && item.tipo.ToUpper().Equals("ETT"))
                    {
                        _listadoOfertas.Add(item);
                    }
                }
            }

            listViewItems.ItemsSource = _listadoOfertas;
            // Reapplies the search box text, which replaces the items just assigned and updates
            // the count.
            GetFilterList(buscador.Text);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Each appearance starts with a fresh set of load retries.
            _errorLoadingOfertas = 0;

            // Reuses cached offers when there are any and loads them only when the cache is empty.
            if (Services.Data.ofertasDisponibles.Count > 0)
            {
                InitList();
            }
            else
            {
                RefreshData();
            }
        }

        async void RefreshData()
        {
            // Hides the pull-to-refresh spinner at once, while IsBusy marks the page as loading.
            listViewItems.IsRefreshing = false;
            buscador.IsVisible = false;
            labelNoList.IsVisible = false;
            listViewItems.IsVisible = false;

            IsBusy = true;

            int resultOfertas = await Data.LoadOfertasDisponibles();
            // Awaited after the offers load; its result is not checked here.
            await OfertasInscritas.GetMisOfertas(app.sede);

            // A negative result means the load failed. With the counter starting at 0, failures
            // raise it to 1, 2 and 3 with a retry each time, so the fourth consecutive failure
            // shows the error, after four attempts in all.
            if (resultOfertas < 0)
            {
                if (_errorLoadingOfertas > 2)
                {
                    IsBusy = false;
                    labelNoList.IsVisible = true;
                    await DisplayAlert(AppResources.msgError, Resources_Ofertas.msgErrorCargandoOfertas, AppResources.msgVale);
                }
                else
                {
                    _errorLoadingOfertas++;
                    // Not awaited; the retry runs as a separate async void call.
                    RefreshData();
                }
            }
            else
            {
                InitList();
            }
        }
    }
}
