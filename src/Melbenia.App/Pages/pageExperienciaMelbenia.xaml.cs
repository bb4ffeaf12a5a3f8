/*
 * Shows the shared ExperienciaMelbenia collection as a tab page, sorted by fechaentrada in
 * ascending order, or a no-list label when it is empty. The list is rebuilt when the page is
 * constructed and each time it appears, so changes to the shared data show when the tab is
 * revisited.
 */
using Melbenia.App.Helpers;
using Melbenia.App.Resources;
using static Melbenia.App.Services.Data;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageExperienciaMelbenia : ContentPage, ITabPage
    {
        public string TabIcon => Resources_Experiencia.iconExperienciaMelbenia;
        public string SelectedTabIcon => Resources_Experiencia.iconExperienciaMelbenia;

        public pageExperienciaMelbenia()
        {
            InitializeComponent();
            labelNoList.IsVisible = false;
            listExperiencia.IsVisible = false;
            BindingContext = this;
            initList();
        }

        private void initList()
        {
            // Both views are hidden first so that exactly one of them is visible after each
            // refresh.
            labelNoList.IsVisible = false;
            listExperiencia.IsVisible = false;
            if (ExperienciaMelbenia.Count > 0)
            {

                listExperiencia.ItemsSource = ExperienciaMelbenia.OrderBy(item => item.fechaentrada);
                listExperiencia.IsVisible = true;
            }
            else
            {
                listExperiencia.ItemsSource = AppResources.msgNoExperienciaList;
                labelNoList.IsVisible = true;
            }
        }

        /// <summary>
        /// Returns null when no item matches. A null codigo converts to 0, and a non-numeric one
        /// throws FormatException.
        /// </summary>
        private Model.Experiencia getItemFromList(string codigo)
        {
            return (from itm in Experiencia
                    where itm.codigo == Convert.ToInt32(codigo)
                    select itm).FirstOrDefault();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            initList();
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // The dialog is queued rather than awaited because this override must return
            // synchronously. Returning true consumes the back press, so the app closes only when
            // the user confirms on Android.
            Device.BeginInvokeOnMainThread(async () =>
             {
                 var respuesta = await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower());
                 if (respuesta && Device.RuntimePlatform == "Android")
                 {
                     DependencyService.Get<IAndroidMethods>().CloseApp();
                 }
             });

            return true;
        }
    }
}
