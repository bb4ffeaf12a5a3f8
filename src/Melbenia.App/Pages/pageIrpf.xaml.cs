/*
 * Shows a list of Irpf items held in the shared Services.Data collection and lets the user
 * download and open each item's file. The page binds to itself so the XAML can read IsBusy and the
 * icon properties. InitList only switches views between the list and the empty label, based on the
 * collection's current contents. RefreshData reloads that collection for the current app's sede
 * and idCV before calling InitList. The back button always asks whether to leave the app.
 */
using System;
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbenia.App.Utilities;
using Melbenia.App.Model;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageIrpf : ContentPage, Helpers.ITabPage
    {
        public string TabIcon => Resources.Resources_Irpf.iconIrpf;
        public string SelectedTabIcon => Resources.Resources_Irpf.iconIrpf;
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
        public App app = Application.Current as App;
        /// <summary>
        /// One-way bindable flag with default false, so the page starts not busy until InitList
        /// sets it.
        /// </summary>
        BindableProperty IsBusyProperty = BindableProperty.Create ("IsBusy", typeof (bool), typeof (pageIrpf), false, BindingMode.OneWay, null, null, null, null, null);
        DownloadPdf _downloadPdf = new DownloadPdf();

        public pageIrpf()
        {
            InitializeComponent();

            BindingContext = this;

            listViewItems.RefreshCommand = new Command(() => {
				RefreshData();
			});
 
            InitList();
           
        }
        /// <summary>
        /// Hides the error label in every case, and clears IsBusy on both paths so any indicator
        /// bound to it stops once the view is chosen.
        /// </summary>
        private void InitList()
        {
            listViewItems.IsVisible = false;
            lblError.IsVisible = false;
            labelNoList.IsVisible = false;
            IsBusy = true;
            if (Services.Data.irpfDisponibles != null && Services.Data.irpfDisponibles.Count > 0)
            {
                listViewItems.ItemsSource = Services.Data.irpfDisponibles;
                IsBusy = false;
                listViewItems.IsVisible = true;
            }
            else
            {
                IsBusy = false;
                labelNoList.IsVisible = true;
                listViewItems.IsVisible = false;
            }
        }
        /// <summary>
        /// The pull-to-refresh spinner is stopped at once, and IsBusy shows progress while the
        /// shared collection reloads; InitList then redraws from the new data.
        /// </summary>
        private async void RefreshData()
        {
            listViewItems.IsVisible = false;
            listViewItems.IsRefreshing = false;
            labelNoList.IsVisible = false;
            IsBusy = true;
            await Services.Data.LoadIrpfDisponibles(app.sede, app.idCV);
            InitList();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            listViewItems.SelectedItem = null;
            // A non-empty cached list is shown as is; an empty one triggers a reload from the
            // service.
            if (Services.Data.irpfDisponibles.Count > 0)
            {
                InitList();
            }
            else
            {
                RefreshData();
            }

        }
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // The question is posted to the main thread, so the method returns before the user
            // answers.
            Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await DisplayAlert(Resources.AppResources.titleSalir.ToLower(), Resources.AppResources.msgSalirApp.ToLower(), Resources.AppResources.msgSi.ToLower(), Resources.AppResources.msgNo.ToLower());
                // Closing runs only on Android, through the dependency service; on other platforms
                // a yes answer does nothing.
                if (answer && Device.RuntimePlatform == Device.Android)
                {
                    var activity = DependencyService.Get<Helpers.IAndroidMethods>();
                    activity.CloseApp();
                }
            });
            // Returning true consumes the back press, so the page stays open whatever the answer.
            return true;
        }
        private async void DownloadFile_Clicked(object sender, EventArgs e)
        {
            listViewItems.IsVisible = false;
            IsBusy = true;
            // The error label is reused here as a "downloading" status line while the list is
            // hidden.
            lblError.Text = Resources.Resources_Nominas.txtDescargando.ToLower();
            lblError.IsVisible = true;
            // The button's CommandParameter carries the row's Irpf item; a blank ruta leads to the
            // same failure alert as a failed save.
            Irpf item = (sender as Button).CommandParameter as Irpf;
            if (item != null && !String.IsNullOrWhiteSpace(item.ruta))
            {
                string localPath = await _downloadPdf.SaveFile(item.ruta, item.FileName);

                if (String.IsNullOrEmpty(localPath))
                {
                    await DisplayAlert(Resources.AppResources.msgError.ToLower(), Resources.Resources_Contratos.msgErrorDownloadFail.ToLower(), Resources.AppResources.msgVale.ToLower());
                }
                else
                {
                    _downloadPdf.OpenDownloadFile(localPath);
                }
            }
            else
            {
                await DisplayAlert(Resources.AppResources.msgError.ToLower(), Resources.Resources_Contratos.msgErrorDownloadFail.ToLower(), Resources.AppResources.msgVale.ToLower());
            }

            // Restores the list view after both success and failure.
            lblError.IsVisible = false;
            IsBusy = false;
            listViewItems.IsVisible = true;

        }
    }
}
