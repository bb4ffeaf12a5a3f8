using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Cierto si el contrato es de obra o de interinidad (sin fecha de fin)
    /// </summary>
    public class ShowFechaFinByCodContratoInverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !Equals(new ChangeFechaFinByCodContratoConverter().Convert(value, targetType, parameter, culture), value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
