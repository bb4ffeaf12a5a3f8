/*
 * Sizes a list at 50 units per item, so three items give 150.0. A value that is not an ICollection
 * gives -1.0, which Xamarin.Forms treats as an unset height.
 */
using System;
using System.Globalization;
using System.Collections;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Alto de la lista según el número de elementos
    /// </summary>
    public class HeightListViewByNumbersOfItemsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ICollection lista ? lista.Count * 50.0 : -1.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
