/*
 * Shows a tab page that lists the given mutua items and passes the number in a tapped label to the
 * platform launcher.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbenia.App.Services;
using FFImageLoading.Forms;
using Melbenia.App.CustomRenderers;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Melbenia.App.Resources;
using Melbenia.App.Helpers;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageReconocimientoMedico : ContentPage, ITabPage
    {
        /// <summary>
        /// Both icon properties return the same resource, so the tab icon stays the same when
        /// selected.
        /// </summary>
        public string TabIcon { get { return Resources_Mutuas.iconReconocimientoMedico; } }
        public string SelectedTabIcon { get { return Resources_Mutuas.iconReconocimientoMedico; } }

        public pageReconocimientoMedico(List<Model.Mutua> itemList)
        {
            InitializeComponent();
            // XAML bindings resolve against this page's own properties.
            this.BindingContext = this;
            listViewItems.ItemsSource = itemList;
        }

        private void PhoneButton_Clicked(object sender, EventArgs e)
        {
            var label = sender as Label;
            // The "tel:" prefix makes the launcher open the phone dialer with the label's text as
            // the number.
            Launcher.OpenAsync(new Uri("tel:" + label.Text));
        }
    }
}
