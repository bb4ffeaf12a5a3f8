/*
 * Work-experience tab. Every time the page appears it rebinds the list to Data.Experiencia, newest
 * entry date first, and shows either the list or the empty-list label. Tapping an item opens the
 * add/edit page with that Experiencia, and the add action opens it with a new one.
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
    public partial class pageExperienciaLaboral : ContentPage, ITabPage
    {
        public string TabIcon => Resources_Experiencia.iconExperienciaLaboral;
        public string SelectedTabIcon => Resources_Experiencia.iconExperienciaLaboral;

        public pageExperienciaLaboral()
        {
            InitializeComponent();
        }

        private void InitList()
        {
            // Because OnAppearing calls InitList again when a pushed edit page is popped, the list
            // picks up what was added or changed there.
            listViewItems.ItemsSource = Data.Experiencia.OrderByDescending(item => item.fechaentrada);
            listViewItems.IsVisible = Data.Experiencia.Count > 0;
            // The label and the list are exact opposites: a count of 0 shows only the label.
            labelNoList.IsVisible = Data.Experiencia.Count == 0;
        }

        async void Add(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new pageAddEditExperiencia(new Experiencia()));
        }

        async void ListViewItems_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            await Navigation.PushAsync(new pageAddEditExperiencia((Experiencia)e.Item));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitList();
        }
    }
}
