/*
 * Tabbed page that adds two tabs after InitializeComponent and intercepts the back button to ask
 * for confirmation before closing the app.
 */
using Melbenia.App.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages.PlanesAcogida
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pagePlanesAcogida : TabbedPage
	{
		public pagePlanesAcogida()
		{
			InitializeComponent();

			Children.Add(new pagePlanesAcogidaMelbenia());
			Children.Add(new pagePlanesAcogidaEmpresa());
		}

		protected override bool OnBackButtonPressed()
		{
			base.OnBackButtonPressed();

			Device.BeginInvokeOnMainThread(() => ConfirmCloseApp());

			// True marks the press handled, so no default back navigation runs.
			return true;
		}

		async void ConfirmCloseApp()
		{
			if (await DisplayAlert(AppResources.titleSalir.ToLower(), AppResources.msgSalirApp.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()))
			{
				// A yes closes the app only on Android; elsewhere nothing happens.
				if (Device.RuntimePlatform == Device.Android)
				{

					DependencyService.Get<Helpers.IAndroidMethods>().CloseApp();
				}
			}
		}
	}
}
