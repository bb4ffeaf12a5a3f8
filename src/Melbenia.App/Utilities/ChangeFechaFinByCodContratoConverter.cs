/*
 * Turns a contract code, given as a string or an int, into an end label. Codes 401 and 501 give
 * "FIN OBRA", and 410 and 510 give "FIN INTERINIDAD". Any other code, null or other type comes
 * back unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Clase para traducir el tipo de contrato a cadenas leibles, o no
    /// </summary>
    public class ChangeFechaFinByCodContratoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // The string and int switches hold the same table, so a new code must go in both.
                // "401" and 401 both give "FIN OBRA", but "0401" matches no case and is returned
                // as is.
                if (value is string valueAsString)
                    switch (valueAsString)
                    {
                        case "401":
                        case "501":
                            return "FIN OBRA";
                        case "510":
                        case "410":
                            return "FIN INTERINIDAD";
                        default:
                            return value;
                    }

                if (value is int valueAsInt)
                    switch (valueAsInt)
                    {
                        case 401:
                        case 501:
                            return "FIN OBRA";
                        case 510:
                        case 410:
                            return "FIN INTERINIDAD";
                        default:
                            return value;
                    }
            }
            catch (Exception e)
            {
            }

            // Reached for null and for any type other than string or int, so a long 401 passes
            // through unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
