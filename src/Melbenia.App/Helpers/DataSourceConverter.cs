/*
 * Binding converter that turns a string into a flag showing whether it is non-empty.
 * Back-conversion passes the value through unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melbenia.App.Helpers
{
    public class DataSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // The cast needs a string, and any other type throws. For example, "" gives false
                // and "abc" gives true.
                return ((string)value).Length > 0;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
