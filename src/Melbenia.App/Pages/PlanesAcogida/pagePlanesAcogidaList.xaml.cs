/*
 * Defines a Xamarin.Forms content page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages.PlanesAcogida
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pagePlanesAcogidaList : ContentPage
    {
        public pagePlanesAcogidaList()
        {
            // Builds the XAML-declared elements; named elements are null until this call runs.
            InitializeComponent();
        }
    }
}
