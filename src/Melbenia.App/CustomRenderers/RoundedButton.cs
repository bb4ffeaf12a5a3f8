/*
 * Button subtype whose constructor and OnParentSet override only call the base implementations.
 */
using Xamarin.Forms;

namespace Melbenia.App.CustomRenderers
{
    public class RoundedButton : Button
    {
        public RoundedButton() : base()
        {
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
        }
    }
}
