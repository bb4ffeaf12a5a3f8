using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    /// <summary>
    /// Pestaña de espera mientras se cargan los datos de la página que la contiene
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageLoading : ContentPage
    {
        public pageLoading(bool isBusy)
        {
            InitializeComponent();
            BindingContext = this;
            IsBusy = isBusy;
        }
    }
}
