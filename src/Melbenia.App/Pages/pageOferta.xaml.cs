/*
 * Shows the detail page for one job offer, bound to the Oferta passed in, and checks the shared
 * personal data before moving on to the killer-questions page. If every required field is filled,
 * it shows the loading indicator, clears the cached questions and filters, and loads new ones for
 * the offer. A non-negative load result navigates forward, and a negative one shows an error and
 * restores the page. OnAppearing resets the loading state each time the page returns.
 */
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageOferta : ContentPage, INotifyPropertyChanged
    {
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
        private Xamarin.Forms.BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pageOferta), false, BindingMode.TwoWay);

        /// <summary>
        /// Property names of DatoPersonal that must be filled in. Continuing requires the error
        /// list from ValidateFromListRequired to be empty.
        /// </summary>
        List<string> isRequiredList = new List<string> { "nombre", "apellido1", "DNINIE", "fechaNacimiento", "lugarNacimiento", "nacionalidad", "movil", "email", "direccion", "CP", "poblacion", "nombreMunicipio", "provincia" };

        Oferta _item;
        private App app = Application.Current as App;
        public pageOferta(Oferta item)
        {
            _item = item ?? throw new ArgumentNullException(nameof(item));
            InitializeComponent();
            IsBusy = false;
            BindingContext = item;
        }
        private void GoBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private async void ShowKillerQuestions(object sender, EventArgs e)
        {
            // The errors are stored on the shared personal data, so a count of zero means every
            // listed field passed.
            Services.Data.datosPersonales.listaErrores = ValidateObject<Model.DatoPersonal>.ValidateFromListRequired(Services.Data.datosPersonales, isRequiredList);
  
            if (Services.Data.datosPersonales.listaErrores.Count == 0)
            {
                scrollOferta.IsVisible = false;
                loadingIndicator.IsVisible = true;
                IsBusy = true;
                // Both are cleared before loading, so the next page cannot pick up the previous
                // offer's questions or filters.
                Services.Data.killerQuestionsDisponibles = null;
                Services.Data.filtrosDisponibles = null;
                // The offer code comes from the tapped button's CommandParameter.
                var codOferta = (sender as Button).CommandParameter.ToString();
                string delegacion = DelegacionesBaseDatos.GetBaseDatosByDelegacion(_item.delegacion);
                int valueRequest = await Services.Data.LoadKillerQuestionsDisponibles(delegacion, codOferta);
                // Zero counts as success; only a negative result is treated as a failed load.
                if (valueRequest >= 0)
                {
                    await Navigation.PushAsync(new pageKillerQuestions(_item));
                }
                else
                {

                    await this.DisplayAlert(AppResources.msgError.ToLower(), Resources_Ofertas.msgErrorKillerQuestions.ToLower(), AppResources.msgVale.ToLower());
                    // Undoes the loading state so the user can try again.
                    IsBusy = false;
                    loadingIndicator.IsVisible = false;
                    scrollOferta.IsVisible = true;
                }
            }
            else
            {
                await this.DisplayAlert(AppResources.msgError.ToLower(), Resources_Ofertas.msgErrorDatosPersonalesIncompletos.ToLower(), AppResources.msgVale.ToLower());


            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The success path leaves the indicator visible, so it is hidden here when the user
            // navigates back.
            loadingIndicator.IsVisible = false;
            scrollOferta.IsVisible = true;
            Title = Resources_Ofertas.titleDetalleOfertaEmpleo.ToLower();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // OnAppearing sets the localized title again when the page is shown.
            this.Title = "detalle";
        }
    }
}
