/*
 * A Xamarin.Forms tab page that lists the language entries in the shared Data.Idiomas collection,
 * sorted by name, and lets the user add, edit or delete them. Add and edit push pageAddEditIdioma
 * and wait until it disappears. EventSave then sends the collection to the server through
 * Data.SaveIdiomas, using the app's sede and idCV. Delete keeps the removed item in _itemDeleted
 * so a failed save can put it back. InitList rebuilds the list after each save and whenever the
 * page appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading;
using System.Threading.Tasks;

using Melbenia.App.Helpers;
using Melbenia.App.Resources;

using Melbenia.App.Model;
using Melbenia.App.Services;

namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageIdiomas : ContentPage, ITabPage
    {
        #region Tab 
        public string TabIcon => Resources_Idiomas.iconIdiomas;
        public string SelectedTabIcon => Resources_Idiomas.iconIdiomas;
        #endregion
        /// <summary>
        /// Backs IsBusy with a one-way bindable property, so XAML bound to this page
        /// (BindingContext is the page itself) can react to the busy state.
        /// </summary>
        private readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(pageIdiomas), default(bool), defaultBindingMode: BindingMode.OneWay, null, null, null, null, null);
        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }
        /// <summary>
        /// Holds the item removed by the last Delete so EventSave can re-add it if saving fails;
        /// InitList clears it, so it only lasts until the next list rebuild.
        /// </summary>
        public Idioma _itemDeleted = new Idioma();
        public pageIdiomas()
        {
            InitializeComponent();
            _itemDeleted = null;
            labelNoList.IsVisible = false;
            listViewItems.IsVisible = false;
            BindingContext = this;
            InitList();
        }
        private void InitList()
        {
            _itemDeleted = null;
            labelNoList.IsVisible = false;
            listViewItems.IsVisible = false;
            // A null collection and an empty one both take the empty-list branch.
            if (Data.Idiomas != null && Data.Idiomas.Count > 0)
            {
                // OrderBy yields a sorted view for display; the order of Data.Idiomas itself stays
                // as it is.
                listViewItems.ItemsSource = Data.Idiomas.OrderBy(item=>item.idioma);
                listViewItems.IsVisible = true;
            }
            else
            {
                listViewItems.ItemsSource = Resources_Idiomas.msgNoIdiomasList;
                labelNoList.IsVisible = true;
            }
        }
        /// <summary>
        /// The wait handle turns the pushed page's Disappearing event into an awaitable step.
        /// WaitOne blocks a thread-pool thread, not the UI thread, until the handler calls Set.
        /// Without it, callers would go on to save as soon as the page was pushed, before the user
        /// had finished.
        /// </summary>
        async Task showAddEditPage(Idioma item)
        {
            using EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            pageAddEditIdioma pageAddEditIdioma = new pageAddEditIdioma(item);
            pageAddEditIdioma.Disappearing += (object sender2, EventArgs e2) =>
            {
                waitHandle.Set();
            };
            await Navigation.PushAsync(pageAddEditIdioma);
            await Task.Run(() => waitHandle.WaitOne());
        }
        public async void Add(object sender, EventArgs e)
        {
            // The count is taken before the add page opens; a different count afterwards signals
            // that an item was appended. For example, 3 before and 4 after triggers a save, while
            // equal counts skip it.
            int listCount = 0;
            if (Data.Idiomas != null)
            {
                listCount = Data.Idiomas.Count;
            }
            Idioma item = new Idioma();
            await showAddEditPage(item);
            //Si hay algun cambio en la lista...
            if (Data.Idiomas!=null)
            {
                if (listCount != Data.Idiomas.Count)
                {
                    await EventSave();
                }
            }            
        }
        /*Get the id for the new item in the list*/
        int getNextId()
        {
            try
            {
                // Highest codigo plus one, so codes 2, 5 and 3 give 6; an empty or null collection
                // throws, and the catch returns 1.
                return Data.Idiomas.OrderByDescending(x => x.codigo).First().codigo +1;
            }
            catch
            {
                return 1;
            }
        }
        public void EditFromMenuItem(object sender, EventArgs e)
        {
            // CommandParameter carries the row's bound Idioma; the cast expects the sender to be a
            // MenuItem.
            var item = (Idioma)(sender as MenuItem).CommandParameter;
            Edit(item);
        }
        public void EditFromButton(object sender, EventArgs e)
        {
            var item = (Idioma)(sender as Button).CommandParameter;
            Edit(item);
        }

        /// <summary>
        /// Saves after every visit to the edit page, whether or not anything changed.
        /// </summary>
        public async void Edit(Idioma item)
        {
            await showAddEditPage(item);
            await EventSave();
        }
        public void DeleteFromMenuItem(object sender, EventArgs e)
        {
            var item = (Idioma)(sender as MenuItem).CommandParameter;
            Delete(item);
        }
        public void DeleteFromButton(object sender, EventArgs e)
        {
            var item = (Idioma)(sender as Button).CommandParameter;
            Delete(item);
        }
        public async void Delete(Idioma item)
        {
            // Reads the idioma property by reflection to show the entry's name in the
            // confirmation.
            String description= item.GetType().GetProperty("idioma").GetValue(item, null).ToString();
            if ((await DisplayAlert(AppResources.msgConfirmDelete.ToLower(), String.Format("{0} {1} {2}", AppResources.msgWarnDelete.ToLower(), Environment.NewLine, description.ToUpper()), AppResources.msgVale.ToLower(), AppResources.msgCancelar.ToLower())))
            {
                // Recorded before removal so a failed save in EventSave can restore it.
                _itemDeleted = item;
                Data.Idiomas.Remove(item);
                await EventSave();
            }
        }
        async Task EventSave()
        {
            IsBusy = true;          
            var app = Application.Current as App;
            listViewItems.IsVisible = false;

            // Starts as a failure value. An exception shows an error alert and also leaves the
            // result negative, so the failure branch runs too.
            int result = -1;
            try
            {
                result = await Data.SaveIdiomas(app.sede, app.idCV);
            }
            catch
            {
                result = -1;
                await DisplayAlert(AppResources.msgError, Resources_Idiomas.msgErrorGeneralIdioma, AppResources.msgVale);
            }
            if (result < 0)
            {
                /*Ante posibles errores del server, volvemos a restaurar el eliminado o no guardado*/
                if (_itemDeleted != null)
                {
                    // The item is re-added at the end, but InitList's sort restores the display
                    // order.
                    Data.Idiomas.Add(_itemDeleted);
                }
                await DisplayAlert(AppResources.msgError, Resources_Idiomas.msgErrorGeneralIdioma, AppResources.msgTryAgain);
            }
            IsBusy = false;
            InitList();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Clears the busy state on return, for example after the add or edit page closes.
            IsBusy = false;
            InitList();
        }
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // Returning true cancels the default back navigation. The exit prompt runs later on
            // the main thread, and only Android closes the app through the dependency service.
            Device.BeginInvokeOnMainThread(async () => {
                if (await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        DependencyService.Get<Helpers.IAndroidMethods>().CloseApp();
                    }
                }
            });
            return true;
        }
        private void ListViewItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection stops rows staying highlighted and lets the same row be
            // tapped again.
            listViewItems.SelectedItem = null;
        }
    }
}
