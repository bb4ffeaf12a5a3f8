/*
 * Tabbed page with two tabs, work experience and then Melbenia experience, added after the XAML
 * loads.
 */
using Melbenia.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageExperiencia : TabbedPage
    {
        public pageExperiencia()
        {
            InitializeComponent();
            Children.Add(new pageExperienciaLaboral());
            Children.Add(new pageExperienciaMelbenia());
        }
    }
}
