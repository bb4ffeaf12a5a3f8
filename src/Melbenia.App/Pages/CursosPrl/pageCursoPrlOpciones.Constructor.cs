/*
 * Creates the page and builds its XAML-defined layout when it is constructed.
 */
using Melbenia.App.Resources;
using Melbenia.App.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages.CursosPrl {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageCursoPrlOpciones:ContentPage {
        public pageCursoPrlOpciones( ) {
            // Loads the compiled XAML and assigns named elements, so it must run before they are
            // used.
            InitializeComponent();
        }
    }
}
