/*
 * Shows a tab listing available job offers from Services.Data.ofertasDisponibles, leaving out
 * offers already marked inscrito and offers whose tipo is "ETT". A switch chooses between all
 * delegaciones and only the one mapped from app.sede, and a search box narrows the result by
 * accent-insensitive substring matching. IsToggledTodasDelegacion rebuilds _listadoOfertas, then
 * GetFilterList applies the current search, sets the list's source and updates the count label.
 * OnAppearing reuses cached offers, or calls RefreshData, which reloads them with a bounded number
 * of retries before rebuilding the list through InitList.
 */
using Melbenia.App.Helpers;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Melbenia.App.Resources.Resources_Ofertas;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageOfertasListSeleccion : ContentPage, ITabPage
    {
        /// <summary>
        /// The selected and unselected tab use the same icon.
        /// </summary>
        public string TabIcon => iconOfertasSeleccion;
        public string SelectedTabIcon => iconOfertasSeleccion;

        /// <summary>
        /// Used only for its sede, which picks the local delegacion and is passed when loading the
        /// user's own offers.
        /// </summary>
        App app = Application.Current as App;
        List<Oferta> _listadoOfertas = new List<Oferta>();
        string _searchterm;
        /// <summary>
        /// Failed-load counter for RefreshData, reset only in OnAppearing.
        /// </summary>
        int _errorLoadingOfertas;

        public pageOfertasListSeleccion()
        {
            InitializeComponent();

            // Bindings in the XAML resolve against the page itself, for example its IsBusy.
            BindingContext = this;
            listViewItems.RefreshCommand = new Command(() =>
            {
                RefreshData();
            });
            InitList();
        }

        private void InitList()
        {
            buscador.IsVisible = false;
            labelNoList.IsVisible = false;
            listViewItems.IsVisible = false;
            int _numOfertas = 0;

            // The "TRUE" comparison works because a bool prints as "True", which becomes "TRUE"
            // when upper-cased.
            _listadoOfertas =
                Services.Data.ofertasDisponibles
                .Where(c =>
                        c.inscrito.ToString().ToUpper().Equals("TRUE") == false &&
                        c.tipo.ToString().ToUpper().Equals("ETT") == false)
                .ToList();

            if (_listadoOfertas != null && _listadoOfertas.Count > 0)
            {
                // LINQ ordering is stable, so the second OrderByDescending sets the main order by
                // fecha. Offers with the same fecha stay in descending delegacion order.
                listViewItems.ItemsSource = _listadoOfertas.Where(x => x.tipo.ToString().ToUpper().Equals("ETT") == false).OrderByDescending(item => item.delegacion).OrderByDescending(item => item.fecha);
                IsBusy = false;
                buscador.IsVisible = true;
                listViewItems.IsVisible = true;
                _numOfertas = _listadoOfertas.Count();
                if (_numOfertas == 1)
                {
                    labelNumOfertas.Text = string.Format("{0} oferta", _numOfertas);
                }
                else
                {
                    labelNumOfertas.Text = string.Format("{0} {1}", _numOfertas, titleOfertas.ToLower());
                } 
                // This rebuilds _listadoOfertas for the switch's current state and reapplies the
                // search. The source and count set above are therefore replaced right away.
                var toggled = switchTodasDelegacion.IsToggled;
                IsToggledTodasDelegacion(toggled);
            }
            else
            {
                listViewItems.ItemsSource = msgNoOfertasList.ToLower();
                IsBusy = false;
                buscador.IsVisible = false;
                labelNoList.IsVisible = true;
            }
        }

        private void EventBuscar(object sender, TextChangedEventArgs e)
        {
            GetFilterList(e.NewTextValue);
        }

        /// <summary>
        /// Upper-cases the text and decomposes it with FormD, so an accented letter becomes a base
        /// letter plus a combining mark. The regex then removes those marks along with any other
        /// character that is not an ASCII letter, digit or space. For example, "Técnico" becomes
        /// "TECNICO" and "Ñ" becomes "N", while "/" and "-" are dropped.
        /// </summary>
        private string eliminarAcentos(string palabraConTildes)
        {
            //Convierto la cadena a mayúsculas
            var textoSinAcentos = palabraConTildes.ToUpper().Normalize(NormalizationForm.FormD);
            //Elimino los acentos
            var regex = new Regex("[^a-zA-Z0-9 ]+");
            textoSinAcentos = regex.Replace(textoSinAcentos, "");
            return textoSinAcentos;
        }

        private void GetFilterList(string searchterm = null)
        {
            int _numOfertas = 0;
            _searchterm = searchterm;
            // The empty-search branch orders by fecha after Convert.ToDateTime. The filtered
            // branch orders by fecha's own value.
            if (string.IsNullOrWhiteSpace(_searchterm))
            {
                listViewItems.ItemsSource = _listadoOfertas.OrderByDescending(item => item.delegacion).OrderByDescending(i => Convert.ToDateTime(i.fecha)).ToList();
                _numOfertas = _listadoOfertas.Count();
                if (_numOfertas == 1)
                {
                    labelNumOfertas.Text = string.Format("{0} oferta", _numOfertas);
                }
                else
                {
                    labelNumOfertas.Text = string.Format("{0} {1}", _numOfertas, titleOfertas.ToLower());
                }
            }
            else
            {
                // Both sides are normalised, so "tecnico" finds "Técnico". A term made only of
                // punctuation normalises to an empty string, and every offer contains the empty
                // string, so nothing is filtered out.
                listViewItems.ItemsSource = _listadoOfertas
                    .Where(
                        c => eliminarAcentos(c.fecha.ToString()).Contains(eliminarAcentos(_searchterm.ToString())) ||
                         eliminarAcentos(c.puestoVacante.ToString()).Contains(eliminarAcentos(_searchterm.ToString())) ||
                         eliminarAcentos(c.delegacion.ToString()).Contains(eliminarAcentos(_searchterm.ToString())) ||
                         eliminarAcentos(c.tipo.ToString()).Contains(eliminarAcentos(_searchterm.ToString())) ||
                         eliminarAcentos(c.inscrito.ToString()).Contains(eliminarAcentos(_searchterm.ToString())) ||
                         eliminarAcentos(c.ubicacion.ToString()).Contains(eliminarAcentos(_searchterm.ToString()))
                             ).OrderByDescending(item => item.delegacion).OrderByDescending(i => i.fecha).ToList();

                // The count is read back from the filtered source, so the label shows the matches,
                // not the full list.
                _numOfertas = listViewItems.ItemsSource.Cast<Oferta>().Count();
                if (_numOfertas == 1)
                {
                    labelNumOfertas.Text = string.Format("{0} oferta", _numOfertas);
                }
                else
                {
                    labelNumOfertas.Text = string.Format("{0} {1}", _numOfertas, titleOfertas.ToLower());
                }
            }
        }

        private async void showItemPage(object sender, EventArgs e)
        {
            var _oferta = (Oferta)((Button)sender).CommandParameter;
            await Navigation.PushAsync(new pageOferta(_oferta));
        }

        private async void listViewItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }
            var _oferta = e.SelectedItem as Oferta;
            // Clearing the selection lets the same row be tapped again. It also raises this event
            // a second time with null, which the guard above ignores.
            listViewItems.SelectedItem = null;
            await Navigation.PushAsync(new pageOferta(_oferta));
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // The confirmation runs on the main thread because the override itself must return
            // synchronously.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower());
                // On other platforms the answer has no effect.
                if (answer && Device.RuntimePlatform == Device.Android)
                {
                    DependencyService.Get<IAndroidMethods>().CloseApp();
                }
            });
            // Returning true consumes the back press, so the page is never popped here.
            return true;
        }

        private void TodasSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            IsToggledTodasDelegacion(e.Value);
        }

        /// <summary>
        /// When toggled, all delegaciones are shown. Otherwise only offers whose delegacion
        /// matches, ignoring case, the value mapped from app.sede. Inscrito and ETT offers are
        /// excluded either way.
        /// </summary>
        private void IsToggledTodasDelegacion(bool toggled)
        {
            _listadoOfertas = new List<Oferta>();
            if (toggled == true)
            {
                _listadoOfertas = Data.ofertasDisponibles
                .Where(c =>
                        c.inscrito.ToString().ToUpper().Equals("TRUE") == false &&
                        c.tipo.ToUpper().Equals("ETT") == false)
                .ToList();
            }
            else
            {
                string _delegacion = DelegacionesBaseDatos.GetDelegacionByBaseDatos(app.sede.ToUpper());
                foreach (var oferta in Data.ofertasDisponibles)
                {
                    if (oferta.delegacion.ToUpper().Equals(_delegacion.ToUpper()) && oferta.inscrito == false && !oferta.tipo.ToUpper().Equals("ETT"))
                    {
                        _listadoOfertas.Add(oferta);
                    }
                }
            }
            // GetFilterList replaces this source straight away with a searched, sorted and counted
            // version.
            listViewItems.ItemsSource = _listadoOfertas;
            GetFilterList(buscador.Text);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Resetting here gives each appearance a fresh set of retries.
            _errorLoadingOfertas = 0;
            if (Services.Data.ofertasDisponibles.Count > 0)
            {
                InitList();
            }
            else
            {
                RefreshData();
            }
        }

        private async void RefreshData()
        {
            // Stops the pull-to-refresh spinner, since IsBusy now signals the load.
            listViewItems.IsRefreshing = false;
            buscador.IsVisible = false;
            labelNoList.IsVisible = false;
            listViewItems.IsVisible = false;
            IsBusy = true;

            int resultOfertas = await Services.Data.LoadOfertasDisponibles();
            // Runs whether or not the offer load succeeded.
            await OfertasInscritas.GetMisOfertas(app.sede);

            if (resultOfertas < 0)
            {
                // A negative result means the load failed. Starting from 0, the counter goes to 1,
                // 2 and 3 on retries, so the alert appears on the fourth consecutive failure.
                // After that, a pull-to-refresh without a new OnAppearing alerts after one
                // failure.
                if (_errorLoadingOfertas > 2)
                {
                    IsBusy = false;
                    labelNoList.IsVisible = true;
                    await DisplayAlert(AppResources.msgError, msgErrorCargandoOfertas, AppResources.msgVale);
                    return;
                }
                else
                {
                    _errorLoadingOfertas++;
                    // The retry is not awaited, so this call returns before the retry finishes.
                    RefreshData();
                }
            }
            else
            {
                // InitList clears IsBusy and shows either the list or the no-offers label.
                InitList();
            }
        }
    }
}
