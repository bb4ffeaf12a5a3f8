/*
 * Formats an experience's entry and exit dates as "dd-MM-yyyy - dd-MM-yyyy". A bound value that is
 * not an Experiencia gives an empty string, and converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Fechas de entrada y salida de una experiencia
    /// </summary>
    public class ExperienciaFechasEntradaSalidaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var experiencia = value as Model.Experiencia;
            return experiencia == null ? string.Empty : experiencia.fechaentrada.ToString("dd-MM-yyyy") + " - " + experiencia.fechasalida.ToString("dd-MM-yyyy");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
