/*
 * Shows a job offer's killer questions as a tappable yes/no list and then sends the answers
 * together with the application for the offer. Each time the page appears, every answer in the
 * shared Data.killerQuestionsDisponibles list is reset to false, and taps toggle those same
 * objects. Submitting picks the target database from the offer's delegation and saves the answers
 * before the application. Only when both saves succeed is the offer marked as applied, the applied
 * list reloaded and the page popped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageKillerQuestions : ContentPage
    {
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }
        /// <summary>
        /// Two-way bindable so that XAML elements bound to the page, which is its own
        /// BindingContext, can show the busy state.
        /// </summary>
        BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pageKillerQuestions), default(bool), BindingMode.TwoWay);

        App app = Application.Current as App;
        private Oferta _item;

        public pageKillerQuestions(Oferta item)
        {
            _item = item;
            InitializeComponent();
            this.BindingContext = this;
        }

        void InitList()
        {
            IsBusy = true;

            // Every answer starts at false on each appearance, so taps made before leaving and
            // returning to the page are lost.
            if (Data.killerQuestionsDisponibles != null && Data.killerQuestionsDisponibles.Count > 0)
            {
                foreach (KillerQuestion kq in Data.killerQuestionsDisponibles)
                {
                    kq.respuestaUser = false;
                }
                listViewItems.ItemsSource = Data.killerQuestionsDisponibles;
                IsBusy = false;
            }
            else
            {
                listViewItems.ItemsSource = Resources_Ofertas.msgNoKillerQuestions.ToLower();
                // With no questions there is nothing to answer, so the application is sent at once
                // without a button press, and IsBusy stays true until Inscribirse clears it.
                Inscribirse();
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            IsBusy = false;

            InitList();
        }
        public void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection keeps rows from staying highlighted, so the same row can be
            // tapped again.
            listViewItems.SelectedItem = null;
        }

        public void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            KillerQuestion item = e.Item as KillerQuestion;

            if (item == null)
                return;

            // The toggle is applied to the matching object in the shared list, because Inscribirse
            // later reads the answers from that list. Tapping a row twice returns its answer to
            // false.
            KillerQuestion question = Data.killerQuestionsDisponibles.Where(k => k.codigo == item.codigo).First();
            question.respuestaUser = !question.respuestaUser;

            listViewItems.SelectedItem = null;
        }

        private void GoBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Btn_Inscribirse(object sender, EventArgs e)
        {
            Inscribirse();
        }

        private async void Inscribirse()
        {
            IsBusy = true;

            // The app's current database is compared below with the database that serves the
            // offer's delegation.
            string dataBase = app.sede;

            OfertaCv ofertaCv = new OfertaCv();
            ofertaCv.codOferta = _item.codigo;
            ofertaCv.codCv = Convert.ToInt32(app.idCV);
            ofertaCv.fechaIns = DateTime.Now;
            ofertaCv.origen = "APP";
            ofertaCv.codEstado = 1;
            ofertaCv.carta = null;
            // The date and time strings come from the same fechaIns value and use the current
            // culture's short formats.
            ofertaCv.fechaEn = ofertaCv.fechaIns.ToShortDateString();
            ofertaCv.horaEn = ofertaCv.fechaIns.ToShortTimeString();
            ofertaCv.valoracion = null;
            ofertaCv.codEstadoFinal = 1;

            string sedeDestino = Utilities.DelegacionesBaseDatos.GetBaseDatosByDelegacion(_item.delegacion);
            
            //Si la delegación de la oferta usa otra base de datos => obtener el código de CV en esa base de datos
            if (!sedeDestino.Equals(dataBase))
            {
                // The CV code is found in the other database by the candidate's DNI/NIE, and it
                // replaces the local code for both the application and the answers.
                ofertaCv.codCv = await new RestService().GetCodvByDelegacion(sedeDestino, Data.datosPersonales.DNINIE);
            }

            List<KQRespuesta> killerQuestions = new List<KQRespuesta>();
            foreach (KillerQuestion killer in Data.killerQuestionsDisponibles ?? Enumerable.Empty<KillerQuestion>())
            {
                KQRespuesta respuesta = new KQRespuesta();
                respuesta.codPregunta = killer.codigo;
                respuesta.codOferta = killer.codOferta;
                respuesta.codCv = ofertaCv.codCv;
                respuesta.respuesta = killer.respuestaUser;
                killerQuestions.Add(respuesta);
            }

            // Answers are saved only when the CV code is positive and at least one question
            // exists. Otherwise a new Result is used, and the check below depends on its code.
            Result resultKQ = ofertaCv.codCv > 0 && killerQuestions.Count > 0 ? await Data.SaveKQRespuestas(killerQuestions, sedeDestino, ofertaCv.codCv.ToString()) : new Result();

            // If the looked-up CV code is 0 or less, nothing is saved and the error alert is
            // shown.
            if (resultKQ.code >= 0 && ofertaCv.codCv > 0)
            {
                Result resultInsc = await Data.SaveOfertaCv(ofertaCv, sedeDestino);
                this.IsBusy = false;

                if (resultInsc.code >= 0)
                {
                    //Marcar la oferta como inscrita para no dejar inscribirse de nuevo
                    Data.ofertasDisponibles.Where(x => x.codigo.Equals(_item.codigo)).First().inscrito = true;
                    // Reloads the applied offers using the app's own sede and CV id, not the
                    // target database.
                    await Data.LoadOfertasInscritasList(app.sede, app.idCV);
                    await DisplayAlert(AppResources.msgBien.ToLower(), Resources_Ofertas.msgBienInscripcion.ToLower(), AppResources.msgVale.ToLower());
                    await Navigation.PopAsync();
                }
                else
                {
                    // A failed save may also mean the candidate has already applied, so the
                    // message covers both cases.
                    await DisplayAlert(AppResources.msgError.ToLower(), $"{Resources_Ofertas.msgErrorInscripcion.ToLower()} o ya estás inscrito en la oferta", AppResources.msgVale.ToLower());
                }
            }
            else
            {
                this.IsBusy = false;
                await DisplayAlert(AppResources.msgError.ToLower(), Resources_Ofertas.msgErrorKQRespuestas.ToLower(), AppResources.msgVale.ToLower());
            }
        }
    }
}
