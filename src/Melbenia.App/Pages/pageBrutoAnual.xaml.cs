/*
 * Builds a page whose list view, created by InitializeComponent and exposed through a property, is
 * filled at construction with a placeholder entry followed by ascending euro threshold strings.
 */
using System.Collections.Generic;
using Melbenia.App.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageBrutoAnual : ContentPage
    {
        public ListView listaBrutoAnual
        {
            get { return listBrutoAnual; }
        }
        public pageBrutoAnual()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates listBrutoAnual.
            listBrutoAnual.ItemsSource = GetListBrutoAnual();
        }

        public List<string> GetListBrutoAnual()
        {
            // This local shadows the ListView field inside this method.
            List<string> listBrutoAnual = new List<string>();

            listBrutoAnual.Add("sin especificar");
            // With i from 14 to 61, this adds 48 items, ">= 14.000 €" through ">= 61.000 €", for
            // 49 in all.
            for (int i = 14; i < 62; i++)
            {
                listBrutoAnual.Add(">= " + i + ".000 €");
            }
            return listBrutoAnual;
        }
    }
}
