/*
 * Label subtype with no added members; it only gives the control its own type.
 */
using Xamarin.Forms;

namespace Melbenia.App.CustomRenderers
{
    public class BorderlessLabel : Label
    {

          
    }
}
