/*
 * Shows provinces sorted by name and, whenever the search text changes, swaps the list's
 * ItemsSource for those whose name contains that text, ignoring case.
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
    public partial class pageProvincias : ContentPage
    {
        public pageProvincias()
        {
            InitializeComponent();
            listProvincias.ItemsSource = GetProvincias();
        }

        public ListView listaProvincias
        {
            get
            {
                return listProvincias;
            }
        }

        void EventBuscar(object sender, TextChangedEventArgs e)
        {
            listProvincias.ItemsSource = GetProvincias(e.NewTextValue);
        }

        IEnumerable<Provincia> GetProvincias(string searchterm = null)
        {
            // Null, empty or whitespace-only text, which includes the constructor's call without
            // an argument, returns every province unfiltered.
            if (string.IsNullOrWhiteSpace(searchterm))
            {
                return Data.provinciasDisponibles.OrderBy(i => i.nombre);
            }
            else
            {
                // Upper-casing both sides makes the match case-insensitive, so typing "ma" matches
                // any name containing "MA" or "Ma".
                return Data.provinciasDisponibles.Where(c => c.nombre.ToUpper().Contains(searchterm.ToUpper())).OrderBy(i => i.nombre);
            }
        }
    }
}
