/*
 * Content page whose layout comes entirely from its XAML; the constructor only runs
 * InitializeComponent.
 */
using Melbenia.App.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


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
