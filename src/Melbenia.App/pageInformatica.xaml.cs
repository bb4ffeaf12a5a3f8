/*
 * Lists the Informatica records held in the shared Data.Informatica collection, sorted by
 * aplicacion, and lets the user add, edit and delete them. Add and Edit push
 * pageAddEditInformatica, wait until it disappears, then persist through EventSave. Delete removes
 * the record first and keeps it in _itemDeleted so that EventSave can put it back if saving fails.
 * initList rebuilds the list after each save and each time the page appears, showing either the
 * list or the empty-list label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melbenia.App.Helpers;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageInformatica : ContentPage, ITabPage
    {

        readonly BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pageInformatica), default(bool), BindingMode.TwoWay);
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }

        public string TabIcon => Resources_Informatica.iconInformatica;

        public string SelectedTabIcon => Resources_Informatica.iconInformatica;

        /// <summary>
        /// Holds the record removed by the last confirmed delete so a failed save can restore it.
        /// Null means there is nothing to restore, and initList resets it to null.
        /// </summary>
        public Informatica _itemDeleted = new Informatica();

        public pageInformatica()
        {
            InitializeComponent();
            _itemDeleted = null;
            labelNoList.IsVisible = false;
            listViewItems.IsVisible = false;
            BindingContext = this;

            initList();
        }


        void initList()
        {
            _itemDeleted = null;
            labelNoList.IsVisible = false;
            listViewItems.IsVisible = false;

            // A null or empty collection shows the empty-list label instead of the list.
            if (Data.Informatica != null && Data.Informatica.Count > 0)
            {
                listViewItems.ItemsSource = Data.Informatica.OrderBy(item => item.aplicacion);
                listViewItems.IsVisible = true;
            }
            else
            {
                listViewItems.ItemsSource = Resources_Informatica.msgNoInformaticaList;
                labelNoList.IsVisible = true;
            }
        }

        /// <summary>
        /// Pushes the add/edit page and returns only once it has disappeared. The blocking WaitOne
        /// runs on a thread-pool thread, so the UI thread stays free while the caller awaits.
        /// </summary>
        async Task showAddEditPage(Informatica item)
        {

            using EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            var pageAdd = new pageAddEditInformatica(item);
            // The handler is attached before the push so the signal cannot be missed; the
            // auto-reset handle releases exactly one wait.
            pageAdd.Disappearing += (sender2, e2) => waitHandle.Set();
            await Navigation.PushAsync(pageAdd);
            await Task.Run(() => waitHandle.WaitOne());

        }

        public async void Add(object sender, EventArgs e)
        {
            // A save runs only if the count changed while the add page was open, for example 3
            // before and 4 after. Cancelling leaves the count equal, and nothing is saved.
            int lengthTemp = 0;

            if (Data.Informatica != null)
            {
                lengthTemp = Data.Informatica.Count;
            }

            Informatica item = new Informatica();

            await showAddEditPage(item);

            if (Data.Informatica != null && lengthTemp != Data.Informatica.Count)
            {
                await EventSave();
            }

        }

        /// <summary>
        /// Returns the highest codigo plus one: codes 1, 4 and 7 give 8. An empty collection makes
        /// First throw, and the catch returns 1.
        /// </summary>
        private int getNextId()
        {
            try
            {
                return Data.Informatica.OrderByDescending(x => x.codigo).First().codigo + 1;
            }
            catch
            {
                return 1;
            }
        }


        // Edit
        public void EditFromMenuItem(object sender, EventArgs e)
        {
            var item = (Informatica)(sender as MenuItem).CommandParameter;

            Edit(item);
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clears the selection so a tapped row does not stay highlighted; editing starts from
            // the menu item instead.
            listViewItems.SelectedItem = null;
        }

        public async void Edit(Informatica item)
        {
            await showAddEditPage(item);
            // Saves after every edit, whether or not anything changed.
            await EventSave();
        }

        // Delete
        public void DeleteFromMenuItem(object sender, EventArgs e)
        {
            var item = (Informatica)(sender as MenuItem).CommandParameter;

            Delete(item);
        }

        public void DeleteFromButton(object sender, EventArgs e)
        {
            var item = (Informatica)(sender as Button).CommandParameter;

            Delete(item);
        }

        public async void Delete(Informatica item)
        {

            // The aplicacion value is shown in upper case on its own line under the warning text.
            var description = item.GetType().GetProperty("aplicacion").GetValue(item, null);
            var title = AppResources.msgConfirmDelete.ToLower();
            var message = string.Format("{0} {1} {2}", AppResources.msgWarnDelete.ToLower(), Environment.NewLine, description.ToString().ToUpper());

            if (await DisplayAlert(title, message, AppResources.msgVale.ToLower(), AppResources.msgCancelar.ToLower()))
            {
                // The record is stored before it is removed, so EventSave can add it back when
                // saving fails.
                _itemDeleted = item;
                Data.Informatica.Remove(item);
                await EventSave();

            }
        }

        private async Task EventSave()
        {

            IsBusy = true;
            var app = Xamarin.Forms.Application.Current as App;

            listViewItems.IsVisible = false;
            int result;

            try
            {
                // A negative result means failure. An exception shows its own alert, becomes -1
                // and then also takes the failure branch below.
                result = await Data.SaveInformatica(app.sede, app.idCV);
            }
            catch
            {
                result = -1;
                await DisplayAlert(AppResources.msgError, Resources_Informatica.msgErrorGeneralInformatica, AppResources.msgVale);
            }

            if (result < 0)
            {
                // The restored record is appended at the end, but initList sorts by aplicacion, so
                // its position does not matter.
                if (_itemDeleted != null)
                    Data.Informatica.Add(_itemDeleted);

                await DisplayAlert(AppResources.msgError, Resources_Informatica.msgErrorGeneralInformatica, AppResources.msgTryAgain);
            }

            IsBusy = false;

            initList();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs again when the add/edit page closes, so the list reflects any changes made
            // there.
            IsBusy = false;

            initList();
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            // OnBackButtonPressed must return synchronously, so the confirmation dialog is queued
            // on the main thread. Returning true cancels the default back navigation. Confirming
            // closes the app only on Android; on other platforms it does nothing.
            Device.BeginInvokeOnMainThread(async () =>
            {
                bool action = await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower());

                if (action == true && Device.RuntimePlatform == Device.Android)
                {
                    DependencyService.Get<IAndroidMethods>().CloseApp();
                }

            });

            return true;
        }
    }
}
