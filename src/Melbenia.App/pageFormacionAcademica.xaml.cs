/*
 * Academic-training tab. Every time the page appears it rebinds the list to Data.Formaciones,
 * latest year first, and shows either the list or the empty-list label. Tapping an item opens the
 * studies add/edit page with that Formacion, and the add action opens it with a new one.
 */
using System;
using System.Linq;
using Melbenia.App.Helpers;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageFormacionAcademica : ContentPage, ITabPage
    {
        public string TabIcon => AppResources.iconFormacion;
        public string SelectedTabIcon => AppResources.iconFormacion;

        public pageFormacionAcademica()
        {
            InitializeComponent();
        }

        private void InitList()
        {
            // The list is rebuilt on each appearance, so entries saved on the pushed studies page
            // show up when the user comes back.
            listViewItems.ItemsSource = Data.Formaciones.OrderByDescending(item => item.ano);
            listViewItems.IsVisible = Data.Formaciones.Count > 0;
            labelNoList.IsVisible = Data.Formaciones.Count == 0;
        }

        async void Add(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new pageAddEditEstudios(new Formacion()));
        }

        async void ListViewItems_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            await Navigation.PushAsync(new pageAddEditEstudios((Formacion)e.Item));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitList();
        }
    }
}
