/*
 * Shows a list of contracts that can be filtered by company, year and month through three pickers.
 * The constructor either shows the list or an empty-list label, and it fills the pickers from the
 * full list. Each picker change rebuilds the filtered list from the full list, and the clean
 * button clears the pickers and shows the full list again. The back button asks for confirmation
 * and, on Android, closes the app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melbenia.App.CustomRenderers;
using Melbenia.App.Helpers;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageContratosList : ContentPage
    {
        BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pageContratosList), false, BindingMode.OneWay, null, null);
        public bool IsBusy { get { return (bool)GetValue(IsBusyProperty); } set {SetValue(IsBusyProperty, value); } }

        /// <summary>
        /// Full list as passed in; filters read it but never change it.
        /// </summary>
        private List<Contrato> _contratosList = new List<Contrato>();
        /// <summary>
        /// Currently shown subset; each filter step replaces it with a new list via ToList.
        /// </summary>
        private List<Contrato> _contratosListSearch = new List<Contrato>();
        private System.Collections.ObjectModel.ObservableCollection<String> _distinctEmpresasNombreList;
        public pageContratosList(List<Contrato> contratosList, string title, string icon)
        {
            InitializeComponent();
            BindingContext = this;

            stackPickers.IsVisible = false;
            listViewItems.IsVisible = false;
            labelNoList.IsVisible = false;

            this.Title = title;
            IconImageSource = icon;
            _contratosList = contratosList;
            // Both fields start as the same list, which is safe because filtering assigns new
            // lists instead of editing this one.
            _contratosListSearch = contratosList;
            if (_contratosList != null && _contratosList.Count > 0)
            {
                listViewItems.ItemsSource = _contratosListSearch;
                if (_contratosList[0].todoFirmado)
                {
                    stackPickers.IsVisible = true;
                }
                listViewItems.IsVisible = true;
                listViewItems.SelectedItem = null;
            }
            else
            {
                listViewItems.IsVisible = false;
                stackPickers.IsVisible = false;
                labelNoList.IsVisible = true;
            }
            // Runs even when the list is null or empty; a null list makes the LINQ below throw
            // inside the try, leaving only the month picker filled.
            CreatePickers();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true blocks the default back navigation; the dialog runs later on the main
            // thread.
            base.OnBackButtonPressed();
            Device.BeginInvokeOnMainThread(async () => {
                if (await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
                {
                    // On other platforms a confirmed exit does nothing.
                    if (Device.RuntimePlatform == "Android")
                    {
                        DependencyService.Get<IAndroidMethods>().CloseApp();
                    }
                }
            });
            return true;
        }
        async void ListViewItems_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var c = e.Item as Contrato;
            await Navigation.PushAsync(new pageContrato(c));
        }
        void CreatePickers()
        {
            companyPicker.ItemsSource = _distinctEmpresasNombreList; 
                
            // Years are the distinct start years followed by end years not already among them, in
            // first-seen order. Example: contracts 2019–2020 and 2020–2021 give 2019, 2020, then
            // 2021.
            List<int> years = new List<int>();
            try
            {
                monthPicker.Items.Clear();
                monthPicker.ItemsSource = Data.mesesDelAno;
                yearPicker.Items.Clear();
                List<Contrato> resultsInicio = _contratosList
                .GroupBy(x => new { x.fInicio.Year })
                .Select(y => y.FirstOrDefault())
                .Distinct()
                .ToList();
                foreach (var item in resultsInicio)
                {
                    years.Add(item.fInicio.Year);
                }
                List<Contrato> resultsFin = _contratosList
                .GroupBy(x => new { x.fFin.Year })
                .Select(y => y.FirstOrDefault())
                .Distinct()
                .ToList();
                foreach (var item in resultsFin)
                {
                    // Grouping already removed duplicate end years, so only overlap with start
                    // years needs checking.
                    var c = resultsInicio.FirstOrDefault(x => x.fInicio.Year == item.fFin.Year);
                    if (c == null)
                    {
                        years.Add(item.fFin.Year);
                    }
                }
                yearPicker.ItemsSource = years;

                _distinctEmpresasNombreList = new System.Collections.ObjectModel.ObservableCollection<string>();
                // Grouping by name and taking each group's first item yields one name per company,
                // in first-seen order.
                foreach (var item in _contratosList
                .GroupBy(x => new { x.nombreEmpresa })
                .Select(y => y.FirstOrDefault())
                .Distinct())
                {
                    _distinctEmpresasNombreList.Add(item.nombreEmpresa);
                }
                companyPicker.ItemsSource = _distinctEmpresasNombreList;
            }
            catch (Exception)
            {
            }
        }

        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Starts again from the full list so the current picker selections are applied afresh
            // rather than on top of the previous result.
            _contratosListSearch = _contratosList;
            try
            {
                var month = monthPicker.SelectedItem;
                var year = yearPicker.SelectedItem;
                var company = companyPicker.SelectedItem;

                if(company !=null && !String.IsNullOrEmpty(company.ToString()))
                {
                    _contratosListSearch = _contratosListSearch.Where(x => x.nombreEmpresa.Equals(company.ToString())).ToList();
                }
                // A contract matches the year only if it starts or ends in it; a 2019–2021
                // contract does not match 2020.
                if (year != null && !String.IsNullOrEmpty(year.ToString()))
                {
                    _contratosListSearch = _contratosListSearch.Where(x => (x.fInicio.Year.ToString().Equals(year.ToString()) || x.fFin.Year.ToString().Equals(year.ToString()))).ToList();
                }
                if(month != null && !String.IsNullOrEmpty(month.ToString()))
                {
                    // The month number is the picker position plus one.
                    int monthInt = monthPicker.SelectedIndex + 1;
                    // Matches start or end month, or a month inside the span. Example: Nov 2020 to
                    // Feb 2021 gives span 1*12+2-11=3; December gives (12-11+12)%12=1<3, a match;
                    // March gives 4, no match. The year is not considered here.
                    _contratosListSearch = _contratosListSearch.Where(x => (x.fInicio.Month == monthInt || x.fFin.Month == monthInt || (monthInt - x.fInicio.Month + 12) % 12 < (x.fFin.Year - x.fInicio.Year) * 12 + x.fFin.Month - x.fInicio.Month)).ToList();
                }
                // Any exception above is swallowed, and the previous list stays shown.
                listViewItems.ItemsSource = _contratosListSearch;
            }
            catch (Exception)
            {
                
            }
        }
        void BtnClean_Clicked(object sender, EventArgs e)
        {
            companyPicker.SelectedItem = null;
            monthPicker.SelectedItem = null;
            yearPicker.SelectedItem = null;
            // _contratosListSearch keeps its old value, but the next picker change rebuilds it
            // from the full list.
            listViewItems.ItemsSource = _contratosList;
        }
    }
}
