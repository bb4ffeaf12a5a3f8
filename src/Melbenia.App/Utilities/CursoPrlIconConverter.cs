/*
 * Picks the icon resource for a PRL course row. An approved CursoPrl gets IconCheck, and anything
 * else, including null or a value that is not a course, gets IconBookOpen.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Icono del plan de acogida de empresa: aprobado o pendiente
    /// </summary>
    public class CursoPrlIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Application.Current.Resources[value is Model.CursoPrl curso && curso.aprobado ? "IconCheck" : "IconBookOpen"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
