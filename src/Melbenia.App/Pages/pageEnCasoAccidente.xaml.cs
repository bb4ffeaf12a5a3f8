/*
 * Shows a list of Mutua entries given by the caller and dials a tapped phone number. The list goes
 * straight to the page's list view. A tap on a label builds a "tel:" URI from the label's text and
 * passes it to the Xamarin.Essentials Launcher.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Melbenia.App.Helpers;
using Melbenia.App.Model;
using Melbenia.App.Resources;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageEnCasoAccidente : ContentPage, ITabPage
    {
        public string TabIcon
        {
            get { return Resources_Mutuas.iconEnCasoAccidente; }
        }

        public string SelectedTabIcon
        {
            // This is the same icon as TabIcon, so the tab looks the same whether or not it is
            // selected.
            get { return Resources_Mutuas.iconEnCasoAccidente; }
        }
        
        public pageEnCasoAccidente(List<Mutua> itemList)
        {
            InitializeComponent();

            // Bindings in the page's markup resolve against this page's own properties.
            BindingContext = this;

            listViewItems.ItemsSource = itemList;
        }

        /// <summary>
        /// Opens the phone dialer with the tapped number
        /// </summary>
        private void PhoneButton_Clicked(object sender, EventArgs e)
        {
            var tapLabel = sender as Label;
			// The label's text is appended unchanged after "tel:", so it must hold only the
			// number.
			Launcher.OpenAsync(new Uri("tel:" + tapLabel.Text));
		}
	}
}
