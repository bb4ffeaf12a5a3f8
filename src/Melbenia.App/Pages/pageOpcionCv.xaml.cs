/*
 * Shows the registration form in a web view, raising IsBusy while each page loads. When navigation
 * reaches a completion page or leaves the registration path, it sends the user to the login page.
 */
using Melbenia.App.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pageOpcionCv : ContentPage
	{
        private Func<string, Task<string>> _evaluateJavascript;

        public Func<string, Task<string>> EvaluateJavascript
        {
            get { return _evaluateJavascript; }
            set { _evaluateJavascript = value; }
        }

		/// <summary>
		/// Defaults to false and binds one-way; the IsBusy accessors below read and write through
		/// it.
		/// </summary>
		BindableProperty IsBusyProperty = 
			BindableProperty.Create(
				"IsBusy",
				typeof(bool),
				typeof(pageOpcionCv),
				false, 
				BindingMode.OneWay,
				null)
			;

		public bool IsBusy
		{
			get { return (bool)GetValue(IsBusyProperty); }
			set { SetValue(IsBusyProperty, value); }
		}

		public pageOpcionCv()
		{
			InitializeComponent(); 
			// The page is its own binding context, so bindings resolve against its properties such
			// as IsBusy.
			BindingContext = this;
			Title = "inscripción";

            wvTextKernel.Source = RestService.UrlServidor("https://intranet.example/trabajadores/inscripcion/registro/1");
		}

		void webviewNavigating(object sender, Xamarin.Forms.WebNavigatingEventArgs e)
		{
			IsBusy = true;
		}

		async void webviewNavigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
		{
			// Any URL containing "NDMenu" counts as a finished registration.
			if(e.Url.Contains("NDMenu"))
			{
				await this.DisplayAlert("registro completado", "inicia sesión para entrar en tu área personal", "ok");
				GoPageLogin();
			}
			else
			{
				// A URL outside the registration path, such as a redirect elsewhere, removes this
				// page before going to login.
				if(!e.Url.Contains("trabajadores/inscripcion"))
				{
					Navigation.RemovePage(this);
					GoPageLogin();
				}
			}
			// GoPageLogin is not awaited, so this can run before the login page is pushed.
			IsBusy = false;
		}

		async void GoPageLogin()
		{
			// Removes whichever page is topmost when this runs.
			Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
            (Xamarin.Forms.Application.Current as App).isNewRegistry = "false";
            // Both registration and login flags are reset before the login page is created.
            Services.Data.SetLoginMode(false);
			await Navigation.PushAsync(new pageLogin());
		}
	}

}
