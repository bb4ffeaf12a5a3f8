/*
 * Loads and edits an availability flag for the app's current sede and idCV. The constructor
 * fetches the status through Data.GetDisponibilidad, shows the switch panel for 0 or 1, and shows
 * the error panel otherwise. Toggling the switch posts the new value, and the retry handler
 * refetches.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Melbenia.App.Model;
using Melbenia.App.Services;
using Melbenia.App.Resources;

namespace Melbenia.App.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pageDisponibilidad : ContentPage
	{
		public bool IsBusy
		{
			get { return (bool)GetValue(IsBusyProperty); }
			set { SetValue(IsBusyProperty, value); }
		}
		BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy", typeof(bool), typeof(pageDisponibilidad), false, BindingMode.TwoWay);

		App app = Application.Current as App;

		public pageDisponibilidad ()
		{
			InitializeComponent ();
			// The page is its own binding context, so the XAML can bind to IsBusy directly.
			this.BindingContext = this;

			GetDisponibilidad();
		}

		async void GetDisponibilidad()
		{
			stackDisponibilidad.IsVisible = false;
			stackError.IsVisible = false;

			IsBusy = true;

			// A result of 0 means unavailable and 1 means available; any other value goes to the
			// error panel.
			var disponibilidad = await Data.GetDisponibilidad(app.sede, app.idCV);

			IsBusy = false;

			if(disponibilidad == 0)	//no disponible
			{
				switchDisponible.IsToggled = false;

				stackDisponibilidad.IsVisible = true;
				_initSwitch = true;
			}
			else if(disponibilidad == 1)	//disponible
			{
				switchDisponible.IsToggled = true;

				stackDisponibilidad.IsVisible = true;
				_initSwitch = true;
			}
			else	//error
			{
				stackError.IsVisible = true;
			}
		}

		void RetryGetDisponibilidad(object sender, EventArgs args)
		{
			// Refetches only while the error panel is visible.
			if (stackError.IsVisible)
				GetDisponibilidad();
		}

		bool _initSwitch;
		async void OnToggledDisponible(object sender, ToggledEventArgs e)
		{
			stackDisponibilidad.IsVisible = false;
			stackError.IsVisible = false;

			IsBusy = true;

			var est = await Data.PostDisponibilidad(new Disponibilidad
			{
				sede = app.sede,
				codcv = app.idCV,
				disponible = e.Value
			});

			IsBusy = false;

			// Only 0 counts as success.
			if(est == 0)
			{
				stackDisponibilidad.IsVisible = true;
			}
			else	//error
			{
				stackError.IsVisible = true;
			}
		}
	}
}
