/*
 * Loads the XAML layout, then appends two tab pages in code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageNominasIrpf : TabbedPage
    {
        public pageNominasIrpf()
        {
            InitializeComponent();

            // Tabs follow add order, after any declared in XAML.
            this.Children.Add(new pageNominas());
            this.Children.Add(new pageIrpf());
        }
    }
}
