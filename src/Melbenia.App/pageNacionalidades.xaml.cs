/*
 * Fills a list with the nationality strings from Data.nacionalidadesDisponibles, sorted, and
 * refilters it each time the search text changes; InitializeComponent must run first so the XAML
 * list exists before its ItemsSource is set.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbenia.App.Services;


namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageNacionalidades : ContentPage
    {
        public pageNacionalidades()
        {
            InitializeComponent();
            listaNacionalidades.ItemsSource = GetNacionalidades(null);
        }

        void EventBuscar(object sender, TextChangedEventArgs e)
        {
            listaNacionalidades.ItemsSource = GetNacionalidades(e.NewTextValue);
        }

        IEnumerable<string> GetNacionalidades(string searchterm = null)
        {
            // Blank or whitespace text returns every entry; otherwise both sides are uppercased,
            // so a search for "esp" matches "Española".
            if (string.IsNullOrWhiteSpace(searchterm))
                return
                       Data.nacionalidadesDisponibles.OrderBy(i => i);
            else
                return
                        Data.nacionalidadesDisponibles
                            .Where(c => c.ToUpper().Contains(searchterm.ToUpper()))
                            .OrderBy(i => i);
        }

        public ListView listaNacionalidades
        {
            get { return listNacionalidades; }
        }
    }
}
