/*
 * Shows the job offers of one type, passed to the constructor, that the user is not enrolled in,
 * taken from Services.Data.ofertasDisponibles. _listadoOfertas is the shared base list: InitList
 * fills it when the page is built and each time it appears, and the switch handler rebuilds it.
 * GetFilterList then narrows it by the search text, sets the list's ItemsSource and updates the
 * count label. Tapping a row or a button opens pageOferta for that offer, and the back button asks
 * whether to close the app.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbenia.App.Model;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using Melbenia.App.Helpers;
using Xamarin.Essentials;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageOfertasList : ContentPage, ITabPage
    {
        public string _tipo;
        public string _pageTitle;
        string _searchterm;
        public string TabIcon { get { return Resources.Resources_Ofertas.iconOfertasEtt; } }
        public string SelectedTabIcon { get { return Resources.Resources_Ofertas.iconOfertasEtt; } }

        /// <summary>
        /// Read only for its sede, which the switch handler uses to find the user's delegation.
        /// </summary>
        App app = Application.Current as App;
        /// <summary>
        /// Base list that the search filters over; the switch handler replaces it wholesale.
        /// </summary>
        private List<Oferta> _listadoOfertas = new List<Oferta>();


        public pageOfertasList(string tipo)
        {
            _tipo = tipo;

            if (_tipo.Equals("ETT"))
            {
                this.Title = Resources.Resources_Ofertas.titleOfertasEtt.ToLower();
            } else
            {
                this.Title = Resources.Resources_Ofertas.titleOfertasSeleccion.ToLower();
            }

        

            InitializeComponent();

            BindingContext = this;

            InitList();
        }

        private void InitList()
        {
            int numOfertas = 0;

            // An offer is dropped when inscrito prints as "true" in any case, and kept only when
            // its tipo matches _tipo without regard to case.
            _listadoOfertas = Services.Data.ofertasDisponibles.Where(c => c.inscrito.ToString().ToUpper().Equals("TRUE") == false && c.tipo.ToString().ToUpper().Equals(_tipo.ToUpper())).ToList();

            labelNoList.IsVisible = false;
            listViewItems.IsVisible = false;

            if(_listadoOfertas != null && _listadoOfertas.Count > 0)
            {
                // The later OrderByDescending is the primary key, so rows sort by fecha, newest
                // first. Ties keep descending delegacion order because LINQ ordering is stable.
                listViewItems.ItemsSource = _listadoOfertas.Where(x=>x.tipo.Equals(_tipo)).OrderByDescending(item => item.delegacion).OrderByDescending(item => item.fecha);

                listViewItems.IsVisible = true;

                // The label counts _listadoOfertas, not the extra tipo filter applied just above.
                numOfertas = _listadoOfertas.Count();

                labelNumOfertas.Text = string.Format("{0} {1}", numOfertas, Resources.Resources_Ofertas.titleOfertas);

            } 
            else
            {
                listViewItems.ItemsSource = Resources.Resources_Ofertas.msgNoOfertasList;
                labelNoList.IsVisible = true;
            }
        }

        void EventBuscar(object sender, TextChangedEventArgs e)
        {
            GetFilterList(e.NewTextValue);
        }

        private void GetFilterList(string searchterm = null)
        {
            int numOfertas = 0;

            _searchterm = searchterm;


            // An empty or whitespace-only term shows the whole base list. Here fecha is sorted as
            // a converted DateTime, while the search branch sorts the raw fecha value.
            if (string.IsNullOrWhiteSpace(_searchterm))
            {
                listViewItems.ItemsSource = _listadoOfertas.OrderByDescending(item => item.delegacion)
                     .OrderByDescending(i => Convert.ToDateTime(i.fecha))
                     .ToList();

                numOfertas = _listadoOfertas.Count();

                labelNumOfertas.Text = string.Format("{0} {1}", numOfertas, Resources.Resources_Ofertas.titleOfertas);
            }
            else
            {
                // An offer matches if the upper-cased term appears in its fecha, puestoVacante,
                // delegacion, tipo or ubicacion; for example "bar" matches ubicacion "Barcelona".
                // inscrito matches only when it equals the term exactly, as with "true".
                listViewItems.ItemsSource = _listadoOfertas.Where(c => c.fecha.ToString().ToUpper().Contains(_searchterm.ToUpper())
                                               || c.puestoVacante.ToUpper().Contains(_searchterm.ToUpper())
                                               || c.delegacion.ToUpper().Contains(_searchterm.ToUpper())
                                               || c.tipo.ToUpper().Contains(_searchterm.ToUpper())
                                               || c.inscrito.ToString().ToUpper().Equals(_searchterm.ToUpper())
                                               || c.ubicacion.ToUpper().Contains(_searchterm.ToUpper())).OrderByDescending(item => item.delegacion)
                     .OrderByDescending(i => i.fecha)
                     .ToList();

                // The count runs the same predicate a second time, so it must be kept in step with
                // the filter above.
                numOfertas = _listadoOfertas.Where(c => c.fecha.ToString().ToUpper().Contains(_searchterm.ToUpper())
                                               || c.puestoVacante.ToUpper().Contains(_searchterm.ToUpper())
                                               || c.delegacion.ToUpper().Contains(_searchterm.ToUpper())
                                               || c.tipo.ToUpper().Contains(_searchterm.ToUpper())
                                               || c.inscrito.ToString().ToUpper().Equals(_searchterm.ToUpper())
                                               || c.ubicacion.ToUpper().Contains(_searchterm.ToUpper())).Count();

                labelNumOfertas.Text = string.Format("{0} {1}", numOfertas, Resources.Resources_Ofertas.titleOfertas);
            }
        }

        private async void showItemPage(object sender, EventArgs e)
        {
            // The button's CommandParameter must hold the row's Oferta, or the cast fails.
            var oferta = (Oferta)(sender as Button).CommandParameter;

            await Navigation.PushAsync(new pageOferta(oferta));
        }

        async void listViewItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            var item = e.SelectedItem as Oferta;
            // Clearing the selection lets the same row be tapped again. It also raises this event
            // with a null item, which the check at the top ignores.
            listViewItems.SelectedItem = null;

            await Navigation.PushAsync(new pageOferta(item));
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            // The override cannot await the dialog, so the dialog is queued on the main thread.
            // Returning true stops the default back navigation.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var confirmSalida = await DisplayAlert(Resources.AppResources.titleSalir.ToLower(), Resources.AppResources.msgSalirApp.ToLower(), Resources.AppResources.msgSi.ToLower(), Resources.AppResources.msgNo.ToLower());
                if (confirmSalida == true)
                {
                    // Only Android closes the app; on other platforms confirming does nothing.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        DependencyService.Get<IAndroidMethods>().CloseApp();
                    }

                   
                }

            });
            return true;
        }

        private void TodasSwitch_Toggled(object sender, ToggledEventArgs e)
        {   
            _listadoOfertas = new List<Oferta>();

            // On: every non-enrolled offer of this type. Off: only offers from the user's
            // delegation or its regional group.
            if (e.Value == true)
            {
                _listadoOfertas = Services.Data.ofertasDisponibles.Where(c => c.inscrito.ToString().ToUpper().Equals("TRUE") == false && c.tipo.ToString().ToUpper().Equals(_tipo.ToUpper())).ToList();
            } else
            {
                
                var delegacionFilter = DelegacionesBaseDatos.GetDelegacionByBaseDatos(app.sede.ToUpper());


                List<string> delegaciones = new List<string>
                {
                    delegacionFilter.ToUpper()
                };


                // If the delegation is in the Catalunya or Euskadi group, the whole group replaces
                // the single entry. The Euskadi check runs second, so it wins if a delegation is
                // in both groups.
                if (Services.Data.delegacionesCatalunya.Contains(delegacionFilter.ToUpper()))
                {
                    delegaciones = Services.Data.delegacionesCatalunya;
                }

                if (Services.Data.delegacionesEuskadi.Contains(delegacionFilter.ToUpper()))
                {
                    delegaciones = Services.Data.delegacionesEuskadi;
                }

                foreach (var itemDelegation in delegaciones)
                {
                    foreach (Oferta item in Services.Data.ofertasDisponibles)
                    {

                        // Only offer delegations are upper-cased; group entries are compared
                        // exactly as stored.
                        if (item.delegacion.ToUpper().Equals(itemDelegation) && item.inscrito == false && item.tipo.ToString().ToUpper().Equals(_tipo.ToUpper()))
                        {
                            _listadoOfertas.Add(item);
                        }


                    }
                }
                


            }

            listViewItems.ItemsSource = _listadoOfertas;

            // Reapplies the current search text so that the list and the count reflect the new
            // base list.
            GetFilterList(buscador.Text);

          
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Rebuilds the base list on every appearance, using the same filter as the switch's on
            // state, so changes to ofertasDisponibles show up.
            InitList();
        }
    }
}
