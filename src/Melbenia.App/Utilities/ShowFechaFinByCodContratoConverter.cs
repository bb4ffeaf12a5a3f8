using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Cierto si el tipo de contrato tiene fecha de fin (no es de obra ni de interinidad)
    /// </summary>
    public class ShowFechaFinByCodContratoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(new ChangeFechaFinByCodContratoConverter().Convert(value, targetType, parameter, culture), value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
