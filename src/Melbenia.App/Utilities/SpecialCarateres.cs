using System.Linq;

namespace Melbenia.App.Utilities
{
    public static class SpecialCarateres
    {
        /// <summary>
        /// Cierto si el texto tiene algún carácter que no sea letra o número
        /// </summary>
        public static bool checkHasSpecialCarateres(string texto)
        {
            return !string.IsNullOrEmpty(texto) && !texto.All(char.IsLetterOrDigit);
        }
    }
}
