/*
 * TabbedPage subtype with no added members; it only gives the page its own type.
 */
using Xamarin.Forms;

namespace Melbenia.App.CustomRenderers
{
    public class ExtendedTabbedPage : TabbedPage { }
}
