/*
 * Sets up the course options screen: it loads the XAML, hides the navigation bar and binds the
 * page to a new ViewModelCursosPrl built with this page's navigation.
 */
using System.Net.Http.Headers;
using Melbenia.App.ConfigPrl;
using Melbenia.App.Controllers;
using Melbenia.App.CustomRenderers;
using Melbenia.App.Helpers;
using Melbenia.App.Models;
using Melbenia.App.Pages.Page;
using Melbenia.App.Resources;
using Melbenia.App.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Platform;

namespace Melbenia.App.Pages.CursosPrl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageCursoPrlOpciones : ContentPage
    {      

        public pageCursoPrlOpciones()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);  
            // Each page instance creates its own view model and passes it this page's INavigation.
            BindingContext = new ViewModelCursosPrl(Navigation);
        }
    }
}
