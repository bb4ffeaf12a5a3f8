/*
 * Label subtype with no added members; it only gives the control its own type.
 */
namespace Melbenia.App.CustomRenderers
{
    public class LowercaseLabel : Xamarin.Forms.Label
    {
    }
}
