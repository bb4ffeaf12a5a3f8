/*
 * Shows the municipalities in Data.municipiosDisponibles sorted by name, and narrows the list as
 * search text changes. The constructor fills the list once, and each TextChanged event replaces
 * ItemsSource with a new filtered query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbenia.App.Model;
using Melbenia.App.Services;


namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageMunicipios : ContentPage
    {
        public pageMunicipios()
        {
            InitializeComponent();
            listMunicipios.ItemsSource = GetMunicipios();
        }

        /// <summary>
        /// Gives outside code read-only access to the list view.
        /// </summary>
        public ListView listaMunicipios
        {
            get
            {
                return listMunicipios;
            }
        }

        private void EventBuscar(object sender, TextChangedEventArgs e)
        {
            listMunicipios.ItemsSource = GetMunicipios(e.NewTextValue);
        }

        IEnumerable<Municipio> GetMunicipios(string searchterm = null)
        {
            // Null, empty or blank search text shows every municipality.
            if (string.IsNullOrWhiteSpace(searchterm))
            {
                return Data.municipiosDisponibles
                    .OrderBy(i => i.nombre);
            }
            // Both sides are upper-cased, so the match ignores case, and "san" matches "San José".
            // The query is deferred, so it runs each time the list enumerates it.
            return Data.municipiosDisponibles
                .Where(c => c.nombre.ToUpper().Contains(searchterm.ToUpper()))
                .OrderBy(i => i.nombre);
        }
    }
}
