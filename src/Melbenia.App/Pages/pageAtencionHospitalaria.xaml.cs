/*
 * Shows a list of Mutua entries on a tab page and opens the phone dialer with a number when a
 * label is tapped.
 */
using System;
using System.Collections.Generic;
using Melbenia.App.Helpers;
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pageAtencionHospitalaria : ContentPage, ITabPage
	{
		public string TabIcon
		{
			get { return Resources_Mutuas.iconAtencionHospitalaria; }
		}

		/// <summary>
		/// Returns the same icon as TabIcon, so the tab looks the same whether selected or not.
		/// </summary>
		public string SelectedTabIcon
		{
			get { return Resources_Mutuas.iconAtencionHospitalaria; }
		}

		public pageAtencionHospitalaria(List<Mutua> itemList)
		{
			InitializeComponent();

			BindingContext = this;
			listViewItems.ItemsSource = itemList;
		}

		void PhoneButton_Clicked(object sender, System.EventArgs e)
		{
			var tapLabel = sender as Label;
			// The label's text is put after "tel:" unchanged, and the resulting URI is handed to
			// the platform launcher to dial.
			Launcher.OpenAsync(new Uri("tel:" + tapLabel.Text));
		}
	}
}
