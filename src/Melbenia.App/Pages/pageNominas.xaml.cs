/*
 * Shows the shared Data.nominasDisponibles records in a list, lets the user narrow it with
 * company, year and month pickers, and downloads and opens a record's file. InitList copies the
 * shared list into _nominasList and _nominasListSearch, binds the list view and rebuilds the
 * pickers. RefreshData reloads the shared list through Data.LoadNominasDisponibles and then calls
 * InitList. OnAppearing first deletes the previously downloaded file, then either rebuilds from
 * the loaded data or refreshes. The picker handlers always filter the _nominasList copy, and
 * BtnClean_Clicked restores that copy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Melbenia.App.CustomRenderers;
using Melbenia.App.Helpers;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageNominas : ContentPage, ITabPage
    {
        /// <summary>
        /// Unfiltered copy taken in InitList; it is the base for every filter and for the reset.
        /// </summary>
        List<Nomina> _nominasList { get; set; }
        /// <summary>
        /// Filtered result, rebuilt from _nominasList on every picker change, so filters never
        /// stack on an earlier result.
        /// </summary>
        List<Nomina> _nominasListSearch { get; set; }
        ObservableCollection<string> _distinctEmpresasNombreList { get; set; }

        public string TabIcon => Resources_Nominas.iconNominas;
        public string SelectedTabIcon => Resources_Nominas.iconNominas;

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public App app = Application.Current as App;
        /// <summary>
        /// Backing property for IsBusy, default false; it is a field initializer, so it exists
        /// before the constructor calls InitList.
        /// </summary>
        BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pageNominas), false);
        DownloadPdf _downloadPdf = new DownloadPdf();

        public pageNominas()
        {
            InitializeComponent();

            BindingContext = this;

            // Pull-to-refresh reloads from the data source instead of rebinding the cached list.
            listViewItems.RefreshCommand = new Command(() => { RefreshData(); });

            InitList();
        }

        void InitList()
        {
            lblError.IsVisible = false;
            labelNoList.IsVisible = false;
            stackPickers.IsVisible = false;
            IsBusy = true;

            // A null or empty shared list hides the list and the pickers and shows labelNoList.
            if (Data.nominasDisponibles != null && Data.nominasDisponibles.Count > 0)
            {
                _nominasList = Data.nominasDisponibles.ToList();
                _nominasListSearch = Data.nominasDisponibles.ToList();
                // The view binds to the shared collection itself, not to the copies.
                listViewItems.ItemsSource = Data.nominasDisponibles;
                CreatePickers();

                IsBusy = false;
                stackPickers.IsVisible = true;
                listViewItems.IsVisible = true;
            }
            else
            {
                IsBusy = false;
                listViewItems.IsVisible = false;
                stackPickers.IsVisible = false;
                labelNoList.IsVisible = true;
            }
        }

        async void RefreshData()
        {
            // Stops the pull indicator at once; IsBusy shows progress while the reload runs.
            listViewItems.IsRefreshing = false;
            listViewItems.IsVisible = false;
            stackPickers.IsVisible = false;
            labelNoList.IsVisible = false;
            IsBusy = true;

            // InitList must run after the await so it reads the reloaded shared list.
            await Data.LoadNominasDisponibles(app.sede, app.idCV);
            InitList();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var folderCache = "cache";
            var fileName = _downloadPdf._fileNameDefault;

            try
            {
                // Removes the last downloaded file from the cache folder; any failure, such as a
                // missing file, is ignored so the page still loads.
                await _downloadPdf.RemoveFile(folderCache, fileName);
            }
            catch { }

            listViewItems.SelectedItem = null;

            // A non-empty shared list is reused without reloading; otherwise a reload is started.
            if (Data.nominasDisponibles.Count > 0)
                InitList();
            else
                RefreshData();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true always consumes the back press, and the dialog decides what happens
            // next; on "yes" only Android closes the app.
            base.OnBackButtonPressed();

            // The dialog is awaited inside a main-thread callback because this override must
            // return synchronously.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert(
                    AppResources.titleSalir.ToLower(),
                    AppResources.msgSalirApp.ToLower(),
                    AppResources.msgSi.ToLower(),
                    AppResources.msgNo.ToLower()
                    ))
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        DependencyService.Get<IAndroidMethods>().CloseApp();
                    }
                }
            });

            return true;
        }

        async void DownloadFile_Clicked(object sender, EventArgs e)
        {
            // The list is hidden and lblError shows a "downloading" message; every outcome reaches
            // the restore steps at the end.
            listViewItems.IsVisible = false;
            IsBusy = true;
            lblError.Text = Resources_Nominas.txtDescargando.ToLower();
            lblError.IsVisible = true;

            // The record comes from the tapped button's CommandParameter.
            var nominaFile = (sender as Button).CommandParameter as Model.Nomina;

            if (nominaFile == null || string.IsNullOrWhiteSpace(nominaFile.ruta))
            {
                await DisplayAlert(AppResources.msgError.ToLower(), Resources_Contratos.msgErrorDownloadFail.ToLower(), AppResources.msgVale.ToLower());
            }
            else
            {
                // A null or empty path from SaveFile means the download failed.
                var localPath = await _downloadPdf.SaveFile(nominaFile.ruta, nominaFile.FileName);
                if (string.IsNullOrEmpty(localPath))
                    await DisplayAlert(Resources_Nominas.titleNominas.ToLower(), Resources_Contratos.msgErrorDownloadFail.ToLower(), AppResources.msgVale.ToLower());
                else
                    _downloadPdf.OpenDownloadFile(localPath);
            }

            lblError.IsVisible = false;
            IsBusy = false;
            listViewItems.IsVisible = true;
        }

        void CreatePickers()
        {
            companyPicker.ItemsSource = this._distinctEmpresasNombreList;
            List<string> distinctYears = new List<string>();

            try
            {
                monthPicker.ItemsSource = null;
                // The source is set to null first so the picker reloads even when the same list is
                // assigned again.
                monthPicker.ItemsSource = Data.mesesDelAno;

                yearPicker.ItemsSource = null;
                // Keeps one record per year in order of first appearance; for example, years 2023,
                // 2023, 2022 give ["2023", "2022"].
                var yearsTemp = _nominasList.GroupBy(x => new { x.ano }).Select(y => y.First()).Distinct().ToList();
                foreach (var itemYear in yearsTemp)
                {
                    distinctYears.Add(itemYear.ano);
                }
                yearPicker.ItemsSource = distinctYears;

                _distinctEmpresasNombreList = new ObservableCollection<string>();
                // Company names are collected the same way: first occurrence only, in list order.
                var itemsDistinctCompany = _nominasList.GroupBy(x => new { x.nombreEmpresa }).Select(y => y.First()).Distinct();
                foreach (var itemCompany in itemsDistinctCompany)
                    _distinctEmpresasNombreList.Add(itemCompany.nombreEmpresa);

                companyPicker.ItemsSource = this._distinctEmpresasNombreList;
            }
            catch (Exception) { }
        }

        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            _nominasListSearch = _nominasList;

            try
            {
                var monthText = monthPicker.SelectedItem;
                var yearText = yearPicker.SelectedItem;
                var companyText = companyPicker.SelectedItem;

                // Each filter applies only when its picker has a non-empty selection, and each
                // narrows the previous result.
                if (companyText != null && !string.IsNullOrEmpty(companyText.ToString()))
                {
                    _nominasListSearch = _nominasListSearch.Where(x => x.nombreEmpresa.Equals(companyText.ToString())).ToList();
                }

                if (yearText != null && !string.IsNullOrEmpty(yearText.ToString()))
                {
                    _nominasListSearch = _nominasListSearch.Where(x => x.ano.ToString().Equals(yearText.ToString())).ToList();
                }

                if (monthText != null && !string.IsNullOrEmpty(monthText.ToString()))
                {
                    // The month uses the picker's position, not its text, so Data.mesesDelAno must
                    // start at the first month. For example, the third entry (index 2) gives "3",
                    // which is compared with mes.
                    int monthInt = monthPicker.SelectedIndex + 1;

                    _nominasListSearch = _nominasListSearch.Where(x => x.mes.Equals(monthInt.ToString())).ToList();
                }

                listViewItems.ItemsSource = _nominasListSearch;
            }
            catch(Exception) { }
        }

        void BtnClean_Clicked(object sender, EventArgs e)
        {
            companyPicker.SelectedItem = null;
            monthPicker.SelectedItem = null;
            yearPicker.SelectedItem = null;
            // Shows the full copy again after all three selections are cleared.
            listViewItems.ItemsSource = _nominasList;
        }
    }
}
