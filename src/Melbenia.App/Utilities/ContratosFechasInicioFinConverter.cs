using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Fechas de inicio y fin del contrato; los de obra o interinidad no tienen fecha de fin
    /// </summary>
    public class ContratosFechasInicioFinConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var contrato = value as Model.Contrato;
            if (contrato == null)
                return string.Empty;

            var fin = new ChangeFechaFinByCodContratoConverter().Convert(contrato.codContrato, targetType, parameter, culture);
            return contrato.fInicio.ToString("dd-MM-yyyy") + " - " + (Equals(fin, contrato.codContrato) ? contrato.fFin.ToString("dd-MM-yyyy") : fin);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
