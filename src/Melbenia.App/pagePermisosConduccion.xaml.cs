/*
 * Shows the personal data's driving permits sorted by description and lets the user edit that
 * list. Tapping a permit removes it after confirmation. Adding opens a master permits page and
 * adds the permit picked there unless already held. The sorted list is reassigned to the view
 * after each change.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using System.ComponentModel;
using Xamarin.Forms.Xaml;
using Melbenia.App.Model;
using Melbenia.App.Services;
using Melbenia.App.Resources;

namespace Melbenia.App
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pagePermisosConduccion : ContentPage, INotifyPropertyChanged
	{
        App app = Application.Current as App;
        public ListView listaPermisosConduccion { get { return this.listPermisosConduccion; } }

        public pagePermisosConduccion()
        {
            InitializeComponent();
            listPermisosConduccion.ItemsSource = Data.datosPersonales.permisos.OrderBy(i => i.descripcion);
        }

        private async void EventDel(object sender, ItemTappedEventArgs e)
        {
            PermisoConduccion permisoItem = (e.Item as PermisoConduccion);
            // The alert separates the uppercased warning from the lowercased permit description
            // with two line breaks.
            var answer = await DisplayAlert(AppResources.msgConfirmDelete.ToLower(), (string.Format("{0} {1} {2} {3}", AppResources.msgWarnDelete.ToUpper(), Environment.NewLine, Environment.NewLine, permisoItem.descripcion.ToLower())), AppResources.msgVale.ToLower(), AppResources.msgCancelar.ToLower());
            if(answer == true)
            {
                Data.datosPersonales.permisos.Remove((PermisoConduccion)e.Item);
                // A fresh ordered sequence refreshes the view and keeps it sorted.
                listPermisosConduccion.ItemsSource = (Data.datosPersonales.permisos.OrderBy(i => i.descripcion));
            }
        }

        private void EventAdd(object sender, EventArgs e)
        {
            var page = new pageMaestroPermisos();          
            // The handler is attached before the page is pushed, so a selection made there is
            // caught.
            page.listaTodosPermisos.ItemSelected += (source, args) => {
                var permiso = (PermisoConduccion)page.listaTodosPermisos.SelectedItem;

                // Skipping permits already in the list prevents duplicates.
                if (!Data.datosPersonales.permisos.Contains(permiso))
                {
                    Data.datosPersonales.permisos.Add(permiso);
                    listPermisosConduccion.ItemsSource = (Data.datosPersonales.permisos.OrderBy(i => i.descripcion));
                }
                // The master page is closed whether or not the permit was added.
                this.Navigation.PopAsync();
                return; };
            this.Navigation.PushAsync(page);           
        }
    }
}
