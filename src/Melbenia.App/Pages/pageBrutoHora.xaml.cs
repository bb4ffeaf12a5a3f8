/*
 * Page whose list view, exposed through listaBrutoHora, is filled on construction with an
 * unspecified entry followed by hourly gross-wage thresholds.
 */
using System.Collections.Generic;
using Melbenia.App.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageBrutoHora : ContentPage
    {
        public ListView listaBrutoHora
        {
            get { return listBrutoHora; }
        }

        public pageBrutoHora ()
        {
			InitializeComponent ();
            // Must follow InitializeComponent, which creates listBrutoHora.
            listBrutoHora.ItemsSource = GetListBrutoHora();
		}

        public List<string> GetListBrutoHora()
        {
            List<string> result = new List<string>();

            result.Add("sin especificar");
            // Yields 30 thresholds, from ">= 6 €" to ">= 35 €", because 36 is excluded.
            for (int salario = 6; salario < 36; salario++)
            {
                result.Add(">= " + salario.ToString() + " €");
            }

            return result;

        }

    }
}
