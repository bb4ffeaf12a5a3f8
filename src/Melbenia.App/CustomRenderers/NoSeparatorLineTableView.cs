/*
 * TableView subtype whose constructor only calls the base; it adds no members.
 */
using Xamarin.Forms;

namespace Melbenia.App.CustomRenderers
{
    public class NoSeparatorLineTableView : TableView
    {
        public NoSeparatorLineTableView():base()
        {
        }
    }
}
