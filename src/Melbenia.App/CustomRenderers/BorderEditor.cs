/*
 * Editor subclass that asks for a new layout measurement on every text change, so its size follows
 * its content.
 */
using Xamarin.Forms;

namespace Melbenia.App.CustomRenderers
{
    public class BorderlessEditor : Editor
    {
        public BorderlessEditor() : base()
        {
            TextChanged += (sender, e) =>
            {
                InvalidateMeasure();
            };
        }
    }
}
