/*
 * Shows a list of CursoPrl items on a tab page, with header texts taken from the constructor
 * arguments in lower case and a no-list label when the list is null or empty; each item's button
 * pushes an options page for that item.
 */
using System.Collections.Generic;

using Melbenia.App.Model;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages.CursosPrl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageCursosPrlList : ContentPage
    {
        public pageCursosPrlList(List<CursoPrl> cursosPrlList,
                                 string title,
                                 string labelListViewHeader,
                                 string iconTab,
                                 string secondLabel)
        {
            InitializeComponent();
            this.BindingContext = this;
            IconImageSource = iconTab;

            this.Title = title.ToLower();
            this.labelListViewHeader.Text = labelListViewHeader.ToLower();

            // The second label stays hidden unless a non-empty text is passed.
            if (!string.IsNullOrEmpty(secondLabel))
            {
                secodLabel.Text = secondLabel.ToLower();
                secodLabel.IsVisible = true;
            }

            if (cursosPrlList != null && cursosPrlList.Count > 0)
            {
                listViewItems.ItemsSource = cursosPrlList;
            }
            else
            {
                listViewItems.IsVisible = false;
                labelNoList.IsVisible = true;
            }
        }

        private async void GoButton_Clicked(object sender, System.EventArgs e)
        {
            // The item reaches the handler through the button's CommandParameter, so the template
            // must bind it to the CursoPrl.
            CursoPrl cursoPrl = (sender as Button).CommandParameter as CursoPrl;

            await Navigation.PushAsync(new pageCursoPrlOpciones(cursoPrl));
        }
    }
}
