/*
 * Lets a user pick a reason for closing their account and then sends the request. Tapping one of
 * three fixed reasons records its id, and the third reason also shows a free-text box. When the
 * delete action fires, the chosen reason is turned into text and sent with the app's sede, email
 * and idCV. On success, local keys are cleared and the app restarts at the intro page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melbenia.App.CustomRenderers;
using Melbenia.App.Model;
using Melbenia.App.Services;
using Melbenia.App.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class pageMotivoBajaUsuario : ContentPage
    {
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool),
        typeof(pageMotivoBajaUsuario), false);

        readonly App app = Application.Current as App;

        /// <summary>
        /// Id of the tapped reason. It stays 0 when nothing was tapped, so the constructor's
        /// default reason text is sent.
        /// </summary>
        int motivoValue;

        BajaUsuario bajaUsuario = new BajaUsuario() { usuario = new Usuario() };

        /// <summary>
        /// Ids are 1-based and match list positions, which GetMotivo relies on when it reads
        /// motivos[motivoValue - 1].
        /// </summary>
        List<MotivoBaja> motivos = new List<MotivoBaja>
        {
            new MotivoBaja() { id = 1, texto = "he encontrado trabajo", visible = false},
            new MotivoBaja() { id = 2, texto = "busco otro tipo de ofertas de empleo", visible = false},
            new MotivoBaja() { id = 3, texto = "otros motivos", visible = false},
        };

        public pageMotivoBajaUsuario()
        {
            InitializeComponent();

            bajaUsuario.usuario.sede = app.sede;
            bajaUsuario.usuario.Email = app.email;
            bajaUsuario.motivo = "no ha escrito un motivo";
            listViewItems.ItemsSource = motivos;

            BindingContext = this;
        }

        async void DoEliminarCuenta(object sender, EventArgs e)
        {
            IsBusy = true;

            GetMotivo();

            // A result of zero or more counts as success. A negative result shows the retry alert
            // and leaves the user on this page.
            if (await Data.EliminarCuenta(bajaUsuario, app.idCV) >= 0)
            {
                await DisplayAlert("eliminar cuenta", "la petición para eliminar tu cuenta de melbenia ha sido enviada " +
                    "y tu cuenta ha dejado de estar activa.", "ok");

                // Wait blocks until the clean-up finishes, so the keys are gone before the main
                // page is replaced.
                Task task = new Task(() =>
                {
                    CleanAppKeys.CleanAll();

                });

                task.Start();
                task.Wait();

                NavigationPage nav = new NavigationPage(new pageIntro());
                Application.Current.MainPage = nav;

            }
            else
                await DisplayAlert("eliminar cuenta",
                   "no hemos podido procesar tu petición de baja, inténtelo de nuevo o contacte" +
                   " con su delegación si el fallo persiste", "ok");


            IsBusy = false;
        }

        public void GetMotivo()
        {
            if (motivoValue > 0)
            {
                // For example, id 2 reads motivos[1], "busco otro tipo de ofertas de empleo".
                bajaUsuario.motivo = motivos[motivoValue - 1].texto;

                // For id 3 the typed text is appended after " = ". An empty box appends the
                // default placeholder text instead.
                if (motivoValue == 3)
                {
                    if (string.IsNullOrEmpty(txtOtrosMotivos.Text))
                    {
                        bajaUsuario.motivo = $"{bajaUsuario.motivo} = no ha escrito un motivo";
                    }
                    else
                        bajaUsuario.motivo += " = " + txtOtrosMotivos.Text.Trim();
                }
            }
        }

        public void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again later.
            listViewItems.SelectedItem = null;
        }

        public void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as MotivoBaja;
            if (item == null)
                return;

            motivoValue = item.id;

            // Afterwards only the tapped reason has visible set to true.
            motivos.ForEach(m => { m.visible = false; });
            motivos.Where(m => m.id == item.id).First().visible = true;

            listViewItems.SelectedItem = null;

            if (motivoValue == 3)
            {
                // Tapping the third reason again discards any earlier typed text before showing
                // the box.
                txtOtrosMotivos.Text = string.Empty;
                txtOtrosMotivos.Focus();
                otrosMotivosContainer.IsVisible = true;
            }
            else
                otrosMotivosContainer.IsVisible = false;
        }
    }
}
