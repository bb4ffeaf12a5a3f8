/*
 * Picks a border colour string for a bound CursoPrl. The default is grey "#CCC". A course that is
 * obligatorio but not aprobado gets amber. It gets red when it is aprobado but not firmado, or
 * when its tipo is Empresas and it is not aprobado.
 */
using System;
using System.Globalization;
using Melbenia.App.Model;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Convertidor de valor para establecer el color del buoon de cursos prl según estado
    /// </summary>
    public class AprobadoButtonBorderColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var color = "#CCC";

            try
            {
                // A value that is not a CursoPrl throws here, and the empty catch leaves "#CCC".
                var curso = (CursoPrl)value;

                if (curso != null)
                    if (curso.obligatorio == true && curso.aprobado == false)
                        color = "#F3C43C";
                  

                // Checked after the amber rule, so red wins: obligatorio, aprobado and unsigned
                // gives "#FF0000". A null curso makes both tests false and stays grey.
                if ((curso != null && curso.aprobado == true && curso.firmado == false) || (curso?.tipo == (int)Helpers.Constantes.TipoCursosPrl.Empresas && curso.aprobado == false))
                    color = "#FF0000";
            }
            catch (Exception e)
            {
            }

            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotSupportedException();
        }
    }
}
