/*
 * DatePicker subtype that adds a Placeholder string, which only code in this assembly can set.
 */
using Xamarin.Forms;

namespace Melbenia.App.CustomRenderers
{
    public class BorderlessDatePicker : DatePicker
    {
        public string Placeholder { get; internal set; }
    }
}
