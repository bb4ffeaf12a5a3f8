using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    /// <summary>
    /// Asistente web del modelo 145 (IRPF), que hay que completar antes de ver los contratos
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageModelo145WebView : ContentPage
    {
        public pageModelo145WebView(string url)
        {
            InitializeComponent();
            wvModelo145.Source = url;
        }
    }
}
