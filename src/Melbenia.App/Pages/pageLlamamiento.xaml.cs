/*
 * Loads the first llamamiento that Services.Data returns for the app's sede and idCV, shows it,
 * and lets the user accept or reject it. GetLlamamiento runs from the constructor and shows the
 * found, not-found or error section depending on the load result. Taps and icon buttons both call
 * PostAceptacion, which sends 1 for accept or 0 for reject along with the held _llamamiento's
 * llid. IsBusy is set for the duration of each async call.
 */
using Melbenia.App.Model;
using Melbenia.App.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageLlamamiento : ContentPage
    {
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
        BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pageLlamamiento), false, BindingMode.OneWay, null);

        private App app = Xamarin.Forms.Application.Current as App;
        public Llamamiento _llamamiento = new Llamamiento();

        public pageLlamamiento()
        {
            InitializeComponent();
            // The page is its own binding context so the XAML can bind to IsBusy.
            this.BindingContext = this;
            // GetLlamamiento is async void and is not awaited, so the page is built before the
            // data arrives.
            GetLlamamiento();
        }

        public async void GetLlamamiento()
        {
            IsBusy = true;
            stackLayoutNoLlamamiento.IsVisible = false;
            lblError.IsVisible = false;

            // A result of 0 is treated as success, and any other value shows lblError.
            int result = await Services.Data.LoadLlamamiento(app.sede, Convert.ToInt32(app.idCV));

            if(result == 0)
            {
                if (Services.Data.Llamamientos.Count > 0)
                {
                    // Only the first entry is used, and it supplies the llid that PostAceptacion
                    // sends.
                    _llamamiento = Services.Data.Llamamientos[0];

                    this.llamamientoStackLayout.BindingContext = _llamamiento;

                    // Tapping rechazarStackLayout posts 0, and tapping aceptarStackLayout posts 1.
                    var rechazarTapGestureRecognizer = new TapGestureRecognizer();
                    rechazarTapGestureRecognizer.Tapped += (s, e) =>
                    {
                        PostAceptacion(0);
                    };
                    rechazarStackLayout.GestureRecognizers.Add(rechazarTapGestureRecognizer);

                    var aceptarTapGestureRecognizer = new TapGestureRecognizer();
                    aceptarTapGestureRecognizer.Tapped += (s, e) =>
                    {
                        PostAceptacion(1);
                    };
                    aceptarStackLayout.GestureRecognizers.Add(aceptarTapGestureRecognizer);

                    stackLayoutSiLlamamiento.IsVisible = true;
                }
                else
                {
                    stackLayoutNoLlamamiento.IsVisible = true;
                }
            }else
            {
                lblError.IsVisible = true;
            }

            IsBusy = false;
        }

        public async void PostAceptacion(int aceptado)
        {
            IsBusy = true;
            llamamientoStackLayout.IsVisible = false;

            int result = await Services.Data.PostLlamamientoAceptacion(new LlamamientoAceptacion
                                                                            {sede = app.sede, 
                                                                            codcv = app.idCV, 
                                                                            llid = _llamamiento.llid, 
                                                                            aceptado = aceptado});
            if(result == 0)
            {
                // The message defaults to accepted and is replaced only when aceptado is 0.
                string msj = "has aceptado el llamamiento";
                if(aceptado == 0)
                {
                    msj = "has rechazado el llamamiento";
                }

                await DisplayAlert("llamamiento", msj + Environment.NewLine + Environment.NewLine + "tu solicitud se ha procesado correctamente", "ok");

                // On success, the page switches to the not-found section without reloading the
                // list.
                stackLayoutSiLlamamiento.IsVisible = false;
                stackLayoutNoLlamamiento.IsVisible = true;
            }
            else
            {
                // On failure, stackLayoutSiLlamamiento stays visible so the user can try again.
                await DisplayAlert("llamamiento", "no hemos podido procesar tu solicitud, inténtelo de nuevo.", "ok");
            }


            llamamientoStackLayout.IsVisible = true;
            IsBusy = false;
        }

        /// <summary>
        /// Both icon buttons follow the same path as the tap recognizers, with 1 meaning accept and
        /// 0 meaning reject.
        /// </summary>
        private void aceptarIconButton_Clicked(object sender, EventArgs e)
        {
            PostAceptacion(1);
        }

        private void rechazarIconButton_Clicked(object sender, EventArgs e)
        {
            PostAceptacion(0);
        }
    }
}
