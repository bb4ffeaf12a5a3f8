/*
 * Extension method that animates a layout's translation to the point (x, y) over length
 * milliseconds, 50 by default.
 */
using Xamarin.Forms;

namespace Melbenia.App.Helpers
{
    public static class LayoutKeyboardHelper
    {
        public static void SetLayoutPosition(this Layout layout, bool onFocus, int x = 0, int y = 0, uint length = 50)
        {
            layout.TranslateTo((onFocus) ? x : x, (onFocus) ? y : y, length);
        }
    }
}
