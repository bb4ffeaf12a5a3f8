/*
 * Intro page whose buttons set a login mode flag, keeping Services.Data and the App's
 * isNewRegistry string in step, and then push either the login page or the CV option page.
 */
using Melbenia.App.Pages;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class pageIntro : ContentPage
	{
		public pageIntro ()
		{
			InitializeComponent ();
			NavigationPage.SetBackButtonTitle (this, "");
		}

		async void ShowLoginPage(Object sender, EventArgs e){
			// A CommandParameter of 0 sets both flags to false; any other number sets them to
			// true.
			if (Convert.ToInt16((sender as Button).CommandParameter) == 0)
			{
				setMode ("false");
				Services.Data.SetLoginMode (false);
			}
			else
			{
				Services.Data.SetLoginMode (true);
				setMode ("true");
			}
			await Navigation.PushAsync (new pageLogin ());
		}
		private void setMode(String value){
			(Xamarin.Forms.Application.Current as App).isNewRegistry = value;
		}

		/// <summary>
		/// This path always clears both flags before opening pageOpcionCv.
		/// </summary>
		async void ShowTextKernelPage(Object sender, EventArgs e){
			Services.Data.SetLoginMode(false);
			setMode ("false");
			await Navigation.PushAsync (new pageOpcionCv ());
		}


	}
}
