/*
 * Page that lists the given strings in ascending order in listSexos and exposes that ListView as
 * listaSexos.
 */
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pageSexos : ContentPage
	{

		public ListView listaSexos => listSexos;

		public pageSexos(IEnumerable<string> items)
		{
			InitializeComponent();

			// OrderBy throws ArgumentNullException at once if items is null.
			listSexos.ItemsSource = items.OrderBy(i => i);
		}
	}
}
