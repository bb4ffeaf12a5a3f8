/*
 * A Xamarin.Forms tab page that lists the offers the current user has signed up for, newest first
 * by fecha, taken from the shared Services.Data.ofertasInscritasList. On appearing it shows that
 * cached list if it has entries. Otherwise it calls RefreshData, which reloads the list using the
 * app's sede and idCV and then hands off to InitList to rebind it. Tapping or selecting an offer
 * opens pageOferta only when visibleEnWeb is true; otherwise an alert is shown.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbenia.App.Model;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Melbenia.App.Helpers;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageOfertasListInscritas : ContentPage, ITabPage
    {
        /// <summary>
        /// Source of the sede and idCV values that RefreshData passes to the loader.
        /// </summary>
        public App app = Application.Current as App;

        public string TabIcon
        {
            get { return Resources.Resources_Ofertas.iconOfertasIncritas; }
        }

        public string SelectedTabIcon
        {
            get { return Resources.Resources_Ofertas.iconOfertasIncritas; }
        }

        public pageOfertasListInscritas()
        {
            InitializeComponent();

            BindingContext = this;

            // Pull-to-refresh hides the list and the empty label, then delegates to RefreshData,
            // which sets IsRefreshing back to false.
            listViewItems.RefreshCommand = new Command(() =>
            {
                listViewItems.IsRefreshing = true;
                labelNoList.IsVisible = false;
                listViewItems.IsVisible = false;
                IsBusy = true;
                RefreshData();
            });
        }

        private void InitList()
        {
            labelNoList.IsVisible = false;
            listViewItems.IsVisible = false;
            // Deferred query: it is enumerated once by ItemsSource and again by the count check
            // below.
            var list = Services.Data.ofertasInscritasList.OrderByDescending(item => item.fecha);
            listViewItems.ItemsSource = list;
            IsBusy = false;
            // After this branch exactly one of the list view or the empty label is visible.
            if (list.ToList().Count > 0)
            {
                listViewItems.IsVisible = true;
            }
            else
            {
                labelNoList.IsVisible = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // An empty cache triggers a remote load; any exception is swallowed so the page
                // still appears.
                if (Services.Data.ofertasInscritasList.OrderByDescending(item => item.fecha).ToList().Count > 0)
                {
                    InitList();
                }
                else
                {
                    RefreshData();
                }
            }
            catch (Exception)
            {

            }
        }

        async void showItemPage(object sender, EventArgs e)
        {
            // Relies on the button's CommandParameter being bound to an Oferta.
            var oferta = (Oferta)(sender as Button).CommandParameter;

            if (oferta.visibleEnWeb)
            {
                await Navigation.PushAsync(new pageOferta(oferta));
            }
            else
            {
                await DisplayAlert("mis ofertas", "la oferta ya no está disponible", Resources.AppResources.msgVale.ToLower());
            }
        }

        async void listViewItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }
            var item = e.SelectedItem as Oferta;
            // Clearing the selection lets the same row be chosen again; it re-raises this handler
            // with null, which the early return ignores.
            listViewItems.SelectedItem = null;

            if (item.visibleEnWeb)
            {
                await Navigation.PushAsync(new pageOferta(item));
            }
            else
            {
                await DisplayAlert("mis ofertas", "la oferta ya no está disponible", Resources.AppResources.msgVale.ToLower());
            }
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            // Returning true consumes the back press, while the confirmation runs asynchronously;
            // a yes closes the app only on Android and does nothing elsewhere.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool answer = await DisplayAlert(Resources.AppResources.titleSalir.ToLower(), Resources.AppResources.msgSalirApp.ToLower(), Resources.AppResources.msgSi.ToLower(), Resources.AppResources.msgNo.ToLower());
                if (answer && Device.RuntimePlatform == Device.Android)
                {
                    DependencyService.Get<IAndroidMethods>().CloseApp();
                }
            });
            return true;
        }

        private async void RefreshData()
        {
            listViewItems.IsRefreshing = false;
            labelNoList.IsVisible = false;
            listViewItems.IsVisible = false;
            IsBusy = true;
            int result = await Services.Data.LoadOfertasInscritasList(app.sede, app.idCV);
            // A negative result signals a failed load; InitList still runs afterwards, so it
            // re-shows whatever the list currently holds and recomputes visibility.
            if (result < 0)
            {
                IsBusy = false;
                labelNoList.IsVisible = true;
                await DisplayAlert(Resources.AppResources.msgError, Resources.Resources_Ofertas.msgErrorCargandoOfertas, Resources.AppResources.msgVale);
            }
            InitList();
        }
    }
}
