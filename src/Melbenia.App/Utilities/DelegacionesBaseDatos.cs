/*
 * Maps between an office, its database, its contracts folder and its regional seat through one
 * fixed table. Each lookup matches one column and returns another column of the same row. Matching
 * ignores case, surrounding spaces and accents, and an unknown value gives an empty string rather
 * than null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Relación entre las delegaciones (oficinas), su base de datos (sede), su directorio de contratos y su sede de mpleo
    /// </summary>
    public static class DelegacionesBaseDatos
    {
        // delegación, base de datos, directorio de contratos, sede
        static readonly string[][] _delegaciones =
        {
            new[] { "PAMPLONA", "IRUNA", "Pamplona", "IRUÑA" },
            new[] { "LOGROÑO", "LORLELIA", "Logrono", "RIOJA" },
            new[] { "BILBAO", "BILBAO", "Bilbao", "EUSKADI" },
            new[] { "DONOSTI", "DONOSTI", "Donosti", "DONOSTI" },
            new[] { "GRANOLLERS", "GRANOLLERS", "Granollers", "CATALUNYA" },
            new[] { "MARTORELL", "MARTORELL", "Martorell", "CATALUNYA" },
            new[] { "SABADELL", "SABADELL", "Sabadell", "CATALUNYA" },
            new[] { "SANT BOI", "SANTBOI", "SantBoi", "CATALUNYA" },
            new[] { "TARRAGONA", "TARRAGONA", "Tarragona", "CATALUNYA" },
            new[] { "ZARAGOZA", "ZARAGOZA", "Zaragoza", "ARAGON" },
            new[] { "GETAFE", "GETAFE", "Getafe", "MADRID" }
        };

        /// <summary>
        /// For example, "sant boi" matches the SANT BOI row and gives SANTBOI.
        /// </summary>
        public static string GetBaseDatosByDelegacion(string delegacion)
        {
            return Buscar(0, delegacion, 1);
        }

        public static string GetDelegacionByBaseDatos(string sede)
        {
            return Buscar(1, sede, 0);
        }

        public static string GetDirectorioContratosByBaseDatos(string sede)
        {
            return Buscar(1, sede, 2);
        }

        public static string GetSedeByDelegacion(string delegacion)
        {
            return Buscar(0, delegacion, 3);
        }

        /// <summary>
        /// Rows are scanned in order and the first match wins. Lookups only ever search column 0 or
        /// 1, so the repeated CATALUNYA values in column 3 never make a key ambiguous.
        /// </summary>
        static string Buscar(int columna, string valor, int resultado)
        {
            var fila = _delegaciones.FirstOrDefault(d => Normalizar(d[columna]) == Normalizar(valor));
            return fila == null ? string.Empty : fila[resultado];
        }

        // Mayúsculas y sin acentos: "Logroño" y "LOGROÑO" son la misma delegación
        static string Normalizar(string texto)
        {
            // FormD splits Ñ into N plus a combining tilde, and the filter drops that mark, so
            // LOGROÑO and LOGRONO both become LOGRONO.
            var sinAcentos = (texto ?? string.Empty).Trim().ToUpper().Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            return new string(sinAcentos.ToArray());
        }
    }
}
