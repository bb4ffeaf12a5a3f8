using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Color del curso PRL: naranja si es obligatorio, gris si no
    /// </summary>
    public class CursoObligatorioBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Model.CursoPrl curso && curso.obligatorio ? Color.FromHex("#F3C43C") : Color.FromHex("#CCCCCC");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
