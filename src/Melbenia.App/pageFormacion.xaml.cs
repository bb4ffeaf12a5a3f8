/*
 * Tabbed page with three tabs in this order: academic training, languages and computer skills,
 * added after the XAML loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageFormacion : TabbedPage
    {
        public pageFormacion()
        {
            InitializeComponent();
            Children.Add(new pageFormacionAcademica());
            Children.Add(new pageIdiomas());
            Children.Add(new pageInformatica());
        }
    }
}
