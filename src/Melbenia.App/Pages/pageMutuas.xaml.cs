/*
 * Shows available mutuas as a tabbed page filtered by the user's sede. It starts with a loading
 * tab, calls Data.LoadMutuasDisponibles and, on success, splits the shared Data.mutuasDisponibles
 * list into three lists by tipo, adding one tab per non-empty list. On failure it retries right
 * away, and after the third failed attempt it swaps the spinner for an error label and a retry
 * button that starts over. Each stage clears Children before adding its own tabs. The back button
 * asks for confirmation instead of navigating back.
 */
using System;
using System.Collections.Generic;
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
    public partial class pageMutuas : Xamarin.Forms.TabbedPage
    {
        App app = Application.Current as App;
        List<Mutua> _reconocimientomedicoList = new List<Model.Mutua>();
        List<Mutua> _encasodeaccidenteList = new List<Model.Mutua>();
        List<Mutua> _atencionhospitalariaList = new List<Mutua>();
        /// <summary>
        /// Count of consecutive failed load attempts, reset to 0 by the constructor and the retry
        /// button.
        /// </summary>
        int _errorLoading;

        public pageMutuas()
        {
            InitializeComponent();
            _errorLoading = 0;
            InitList();
        }

        private void InitList()
        {
            RemoveChildren();
            pageLoading loadingPage = new pageLoading(true);
            this.Children.Add(loadingPage);
            this.BindingContext = loadingPage;

            // The load runs first on every attempt; success needs a non-negative result and a
            // non-empty shared list, otherwise the attempt counts as a failure.
            if (Melbenia.App.Services.Data.LoadMutuasDisponibles() >= 0 && Melbenia.App.Services.Data.mutuasDisponibles != null && Melbenia.App.Services.Data.mutuasDisponibles.Count > 0)
            {
                GetListMutuasBySede();
            }
            else
            {
                _errorLoading++;

                // Three attempts in total: failures one and two give counts 1 and 2 and recurse,
                // while failure three gives 3 and shows the error UI.
                if (_errorLoading < 3)
                {
                    InitList();
                }
                else
                {
                    Label msgLabel = new Label()
                    {
                        Text = Resources_Mutuas.errorCargarDatos.ToLower(),
                        FontSize = 18,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    };

                    LowercaseButton actualizarResultadosButton = new LowercaseButton
                    {
                        Text = AppResources.msgReintentarConexion.ToLower(),
                        BackgroundColor = Color.FromHex("#F3C43C"),
                        TextColor = Color.White,
                        CornerRadius = 0,
                        FontSize = 18,
                        Margin = new Thickness(0, 20, 0, 0)
                    };

                    actualizarResultadosButton.Clicked += OnButtonClicked;

                    // The error UI is placed inside the current loading page by looking up its
                    // named stack and indicator, rather than by adding a new tab.
                    loadingPage.IsBusy = false;
                    var stack = loadingPage.FindByName<StackLayout>("stackIndicator");
                    var loading = loadingPage.FindByName<Xamarin.Forms.ActivityIndicator>("loadingIndicator");

                    stack.Children.Remove(loading);
                    stack.Children.Add(msgLabel);
                    stack.Children.Add(actualizarResultadosButton);
                }
            }
        }

        private void OnButtonClicked(object sender, EventArgs e)
        {
            // Resetting the counter gives the user another three attempts per click.
            _errorLoading = 0;
            InitList();
        }

        private void GetListMutuasBySede()
        {
            // Replaces InitList's loading tab while filtering; InitTabs clears it again.
            RemoveChildren();
            pageLoading loadingPage = new pageLoading(true);
            this.Children.Add(loadingPage);

            // app.sede is mapped to a delegacion, then to the sede key used by the Mutua records.
            var delegacion = Melbenia.App.Utilities.DelegacionesBaseDatos.GetDelegacionByBaseDatos(app.sede);
            var sede = GetSedeByDelegacion(delegacion);

            // String.Equals is ordinal and case-sensitive, so tipo and sede must match exactly.
            _reconocimientomedicoList = Melbenia.App.Services.Data.mutuasDisponibles.Where(m => m.tipo.Equals("reconocimientomedico") && m.sede.Equals(sede)).ToList();
            _encasodeaccidenteList = Melbenia.App.Services.Data.mutuasDisponibles.Where(m => m.tipo.Equals("encasodeaccidente") && m.sede.Equals(sede)).ToList();
            _atencionhospitalariaList = Melbenia.App.Services.Data.mutuasDisponibles.Where(m => m.tipo.Equals("atencionhospitalaria") && m.sede.Equals(sede)).ToList();

            InitTabs();
        }

        private void InitTabs()
        {
            RemoveChildren();

            // Only non-empty lists get a tab; if all three are empty, the page ends with no
            // children.
            if (_reconocimientomedicoList != null && _reconocimientomedicoList.Count > 0)
            {
                this.Children.Add(new pageReconocimientoMedico(_reconocimientomedicoList));
            }

            if (_encasodeaccidenteList != null && _encasodeaccidenteList.Count > 0)
            {
                this.Children.Add(new pageEnCasoAccidente(_encasodeaccidenteList));
            }
            if (_atencionhospitalariaList != null && _atencionhospitalariaList.Count > 0)
            {
                this.Children.Add(new pageAtencionHospitalaria(_atencionhospitalariaList));
            }
        }

        private string GetSedeByDelegacion(string delegacion)
        {
            // Matching ignores case through ToUpper, e.g. "Sabadell" becomes "CATALUNYAMPLEO"; an
            // unknown name such as "Valencia" is returned unchanged, keeping its original casing.
            switch (delegacion.ToUpper())
            {
                case "ZARAGOZA":
                    return "ARAGONMPLEO";
                case "SABADELL":
                case "GRANOLLERS":
                case "MARTORELL":
                case "TARRAGONA":
                case "SANT BOI":
                case "SANTBOI":
                    return "CATALUNYAMPLEO";
                case "BILBAO":
                    return "EUSKADIMPLEO";
                case "DONOSTI":
                    return "DONOSTI";
                case "PAMPLONA":
                    return "IRUÑAMPLEO";
                case "MADRID":
                case "GETAFE":
                    return "MADRIDMPLEO";
                case "LOGROÑO":
                    return "RIOJAMPLEO";
                default:
                    return delegacion;
            }
        }

        public void RemoveChildren()
        {
            try
            {
                // The count is taken once and index 0 is removed each time because the collection
                // shrinks with each removal.
                int count = this.Children.Count;

                for (int i = 0; i < count; i++)
                {
                    this.Children.RemoveAt(0);
                }
            }
            catch (Exception)
            {

            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true keeps this page from being popped, and the dialog runs on the main
            // thread.
            base.OnBackButtonPressed();
            Device.BeginInvokeOnMainThread(async () =>
            {
                var answer = await DisplayAlert(
                           AppResources.titleSalir.ToLower(),
                           AppResources.msgSalirApp.ToLower(),
                           AppResources.msgSi.ToLower(),
                           AppResources.msgNo.ToLower());

                if (answer)
                {
                    // Closing the app on "yes" happens only on Android; elsewhere the answer has
                    // no effect.
                    if (Device.RuntimePlatform == "Android")
                    {
                        DependencyService.Get<IAndroidMethods>().CloseApp();
                    }
                }
            });

            return true;
        }
    }
}
