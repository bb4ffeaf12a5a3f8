/*
 * Shows a page saying that the office for a given site is not operating, with the header text
 * built from the delegation name looked up for that site.
 */
using Melbenia.App.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageOficinaNoDisponible : ContentPage
    {
        public PageOficinaNoDisponible(string sede)
        {
            // This must run before labelHeader is set, because it builds the XAML elements.
            InitializeComponent();

            // Get correct delegation name of user
            string correctSedeToDisplay = DelegacionesBaseDatos.GetDelegacionByBaseDatos(sede);
            // Only the first letter is capitalised, so "VALENCIA" becomes "Valencia"; an empty
            // name makes Substring(0, 1) throw.
            string sedeFormatted = correctSedeToDisplay.Substring(0, 1).ToUpper() + correctSedeToDisplay.Substring(1).ToLower();
            string text = "actualmente no tenemos operativa nuestra oficina en " + sedeFormatted;

            labelHeader.Text = text;
        }
    }
}
