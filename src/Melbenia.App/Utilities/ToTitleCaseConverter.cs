using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Texto con la primera letra de cada palabra en mayúscula
    /// </summary>
    public class ToTitleCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value reaches GetText as null, not as an empty string.
            return ToTittleCase.GetText(value?.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported, because a two-way binding would throw here.
            throw new NotSupportedException();
        }
    }
}
