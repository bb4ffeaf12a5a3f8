/*
 * Shows text in sentence case by lowercasing it before capitalising the first letter, so "MADRID
 * CENTRO" becomes "Madrid centro". Null stays null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Texto con la primera letra en mayúscula
    /// </summary>
    public class FirstLetterToUpperConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return FirstLetterToUpper.GetText(value?.ToString().ToLower());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
