/*
 * Code-behind for a page that lists seven fixed onboarding videos and plays the one the user taps.
 * A tap hides the list and sets the busy flag, then PlayVideo builds the full address, checks that
 * the server answers, records the view on the server and opens the video in a web view page.
 * IsBusy and the visibility of the list and info label are shared state that the tap handler,
 * PlayVideo, CheckUrlExist and OnAppearing each set, so the page returns to its list view when
 * navigation comes back.
 */
using Melbenia.App.Helpers;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages.PlanesAcogida
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pagePlanesAcogidaMelbenia : ContentPage, ITabPage
    {
        public string TabIcon => Resources_PlanesAcogida.iconPlanesAcogidaMelbenia;
        public string SelectedTabIcon => Resources_PlanesAcogida.iconPlanesAcogidaMelbenia;


        /// <summary>
        /// Backs IsBusy; defaults to false and binds one way, so the XAML reads it but cannot write
        /// it.
        /// </summary>
        BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pagePlanesAcogidaMelbenia), false, BindingMode.OneWay, propertyChanged: null);
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        App app = Application.Current as App;

        /// <summary>
        /// Fixed catalogue shown in the list; each id is the value sent to the server when that
        /// video is watched, and url is a path relative to the server base.
        /// </summary>
        List<PlanAcogida> _listaPlanesAcogida = new List<PlanAcogida>()
        {
            new PlanAcogida(){ id=1, title = Resources_PlanesAcogida.titleVideoBienvenido, url="videos/V1 Workforce es.mp4"},
            new PlanAcogida(){ id=2, title = Resources_PlanesAcogida.titleVideoAreaWeb, url="videos/V2 Workforce es.mp4"},
            new PlanAcogida(){ id=3, title = Resources_PlanesAcogida.titleVideoContrato, url="videos/V3 Workforce es.mp4"},
            new PlanAcogida(){ id=4, title = Resources_PlanesAcogida.titleVideoSeguridad, url="videos/V4 Workforce es.mp4"},
            new PlanAcogida(){ id=5, title = Resources_PlanesAcogida.titleVideoNomina, url="videos/V5 Workforce es.mp4"},
            new PlanAcogida(){ id=6, title = Resources_PlanesAcogida.titleVideoColaboracionMedioambiental, url="videos/V6 Workforce es.mp4"},
            new PlanAcogida(){ id=7, title = Resources_PlanesAcogida.titleVideoRecuerdaSiempre, url="videos/V7 Workforce es.mp4"}
        };
        public pagePlanesAcogidaMelbenia()
        {
            InitializeComponent();
            // The page is its own binding context, so XAML bindings such as IsBusy resolve against
            // these members.
            this.BindingContext = this;
            listViewItems.ItemsSource = _listaPlanesAcogida;
        }

        /// <summary>
        /// Reports whether the address answers by sending a real request and closing the response;
        /// only a WebException counts as failure and shows an alert, while other exceptions
        /// propagate after the finally block runs.
        /// </summary>
        public async Task<bool> CheckUrlExist(string pdfUrl)
        {
            try
            {
                //To check if the URL is Valid
                WebRequest request = WebRequest.Create(pdfUrl);

                //Perform the request but catch if there is an exception
                WebResponse response = await request.GetResponseAsync();
                response.Close();

                return true;
            }
            catch (WebException ex)
            {
                System.Console.WriteLine(string.Format("URL WebException : {0} {1} {2}", ex.Message, Environment.NewLine, pdfUrl));
                //Exception handling 
                if (ex.Message.Contains("remote name could not be resolved"))
                {
                    System.Console.WriteLine(string.Format("Url is Invalid {0}", pdfUrl));
                }

                await DisplayAlert(AppResources.msgError.ToLower(), Resources_Contratos.msgErrorDownloadFail.ToLower(), AppResources.msgVale);
                return false;
            }
            finally
            {
                // Runs on success and failure alike, so the busy flag is already cleared before
                // PlayVideo navigates.
                IsBusy = false;
            }
        }

        private string CreateUrl(string url)
        {
            // Appends the item's relative path to the server base returned by
            // RestService.UrlServidor.
            return Services.RestService.UrlServidor("https://intranet.staffing.example/trabajadores/") + url;
        }

        /// <summary>
        /// Returning true consumes the back press even when the user answers no; the exit prompt
        /// runs asynchronously on the main thread after this method has returned.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            Device.BeginInvokeOnMainThread(async () =>
            {
                var action = await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower());
                // Answering yes closes the app only on Android; on other platforms nothing
                // happens.
                if (action && Device.RuntimePlatform == Device.Android)
                {
                    DependencyService.Get<IAndroidMethods>().CloseApp();
                }
            });

            return true;
        }

        private void ShowVideoButton_Clicked(object sender, EventArgs e)
        {
            listViewItems.IsVisible = false;
            labelInfo.IsVisible = false;
            IsBusy = true;
            var button = sender as Button;
            // The tapped row's PlanAcogida arrives through the button's CommandParameter.
            var video = button.CommandParameter as PlanAcogida;
            PlayVideo(video);
        }

        private async void PlayVideo(PlanAcogida video)
        {
            IsBusy = true;

            // A missing item or blank path restores the list at once, with the info label hidden.
            if (video == null ||
                String.IsNullOrWhiteSpace(video.url))
            {
                await DisplayAlert(AppResources.msgError.ToLower(), Resources_Contratos.msgErrorDownloadFail.ToLower(), AppResources.msgVale.ToLower());
                IsBusy = false;
                labelInfo.IsVisible = false;
                listViewItems.IsVisible = true;
                return;
            }

            var videoUrl = CreateUrl(video.url);
            if (await CheckUrlExist(videoUrl) == true)
            {
                try
                {
                    var rest = new Services.RestService();
                    // Any failure while recording the view is swallowed, so playback still goes
                    // ahead.
                    await rest.UpdatePlanesAcogida(Services.Data.usuario.sede, app.idCV, video.id);
                }
                catch (Exception)
                {

                }

                var page = new pagePdfWebViewIos(videoUrl, video.title);
                await Navigation.PushAsync(page);
            }
            else
            {
                // CheckUrlExist has already shown the alert, so this only restores the list and
                // info label.
                IsBusy = false;
                labelInfo.IsVisible = true;
                listViewItems.IsVisible = true;
            }

        }


        /// <summary>
        /// Restores the list and label hidden by a tap, for example when returning from the video
        /// page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            IsBusy = false;
            labelInfo.IsVisible = true;
            listViewItems.IsVisible = true;
        }
    }
}
