/*
 * Shows the available driving permits minus those already held by the personal data's permit list,
 * sorted by description, rebuilding the list each time the page appears.
 */
using Melbenia.App.Model;
using Melbenia.App.Services;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageMaestroPermisos : ContentPage
    {
        public pageMaestroPermisos()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            //Filtra los permisos que el usuario tiene para no permitir duplicidad            
            List<PermisoConduccion> todosPermisos = new List<PermisoConduccion>(Data.permisosDisponibles.ToList());
            foreach(PermisoConduccion permiso in Data.datosPersonales.permisos)
            {
                // Removes only the first match per held permit; if no code matches, FirstOrDefault
                // gives null and Remove simply returns false.
                todosPermisos.Remove(todosPermisos.FirstOrDefault(p => p.codpermiso == permiso.codpermiso));
            }
            listTodosPermisos.ItemsSource = todosPermisos.OrderBy(i => i.descripcion);
        }

        /// <summary>
        /// Exposes the XAML-named ListView through a public property.
        /// </summary>
        public ListView listaTodosPermisos { get { return this.listTodosPermisos; } }
    }
}
