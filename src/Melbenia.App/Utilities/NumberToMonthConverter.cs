/*
 * Turns a month number, given as an int or as text such as "3", into the name at index number
 * minus one in Data.mesesDelAno. Anything that cannot be parsed or lies outside 1–12 is returned
 * unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Nombre del mes a partir de su número (1 = enero)
    /// </summary>
    public class NumberToMonthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return int.TryParse(value?.ToString(), out int mes) && mes >= 1 && mes <= 12 ? Services.Data.mesesDelAno[mes - 1] : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
