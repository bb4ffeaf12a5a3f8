/*
 * Checks a DNI or NIE. The input is trimmed, uppercased and stripped of dashes and spaces, and an
 * NIE's leading X, Y or Z becomes 0, 1 or 2. The result must be eight digits plus the letter found
 * in _letras at the digits modulo 23.
 */
namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Comprueba la letra de control de un DNI (NIF) o de un NIE
    /// </summary>
    public class NumeroNIF
    {
        const string _letras = "TRWAGMYFPDXBNJZSQVHLCKE";

        public bool EsCorrecto { get; private set; }

        public string TipoNif { get; private set; }

        public NumeroNIF(string dniNie)
        {
            var numero = (dniNie ?? string.Empty).Trim().ToUpper().Replace("-", "").Replace(" ", "");
            TipoNif = "NIF";

            if (numero.Length > 0 && "XYZ".Contains(numero[0].ToString()))
            {
                TipoNif = "NIE";
                numero = "XYZ".IndexOf(numero[0]) + numero.Substring(1);
            }

            EsCorrecto = numero.Length == 9 && long.TryParse(numero.Substring(0, 8), out long digitos)
                && _letras[(int)(digitos % 23)] == numero[8];
        }
    }
}
