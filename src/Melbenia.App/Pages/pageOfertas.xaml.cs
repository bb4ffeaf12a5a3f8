/*
 * Builds a tabbed page whose three tabs are offer-list pages, shown in the order they are added.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageOfertas : TabbedPage
    {
        public pageOfertas()
        {
            // Runs first, so any tabs declared in the XAML come before the three added below.
            InitializeComponent();
            Children.Add(new pageOfertasListEtt());
            Children.Add(new pageOfertasListSeleccion());
            Children.Add(new pageOfertasListInscritas());
        }
    }
}
