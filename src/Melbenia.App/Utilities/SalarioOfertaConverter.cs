/*
 * Formats an offer salary for display as a one-way binding converter, choosing the unit from the
 * size of the amount and always formatting with Spanish number conventions.
 */
using Melbenia.App.Resources;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    public class SalarioOfertaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()) || value.ToString() == "0") return "Según valía";

            // Parsed with the current culture. Amounts in (0, 500) are hourly, e.g. 8.5 gives
            // "8,50 €/hora"; [500, 5000) are monthly; anything else, negatives included, is
            // annual, e.g. 24000 gives "24.000 €/anuales".
            double numeroSalario = double.Parse(value.ToString());
            if (numeroSalario > 0 && numeroSalario < 500)
                return $"{numeroSalario.ToString("F2", CultureInfo.CreateSpecificCulture("es-ES"))} €/hora";
            if (numeroSalario >= 500 && numeroSalario < 5000)
                return $"{numeroSalario.ToString("#,##0", CultureInfo.CreateSpecificCulture("es-ES"))} €/mes";
            return $"{numeroSalario.ToString("#,##0", CultureInfo.CreateSpecificCulture("es-ES"))} €/anuales";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
