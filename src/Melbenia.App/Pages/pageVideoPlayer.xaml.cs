using Melbenia.App.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbenia.App.Models;
using Melbenia.App.Util;


namespace Melbenia.App.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pageVideoPlayer : ContentPage
	{
		public pageVideoPlayer ()
		{
			InitializeComponent ();

		}
	}
}
