/*
 * Page that shows the given strings, sorted, in a ListView defined in its XAML and exposed through
 * a public property.
 */
using Melbenia.App.Resources;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pageEstadosCiviles : ContentPage
	{
        public pageEstadosCiviles (IEnumerable<string> items)
		{
			InitializeComponent ();
            // OrderBy runs lazily, sorting with the current culture only when the ListView
            // enumerates it; a null argument throws at once.
            listaEstadosCiviles.ItemsSource = items.OrderBy(i => i);

        }
        public ListView listaEstadosCiviles => listEstadosCiviles;
    }
}
