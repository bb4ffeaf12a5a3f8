namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Pone en mayúscula la primera letra de un texto
    /// </summary>
    public static class FirstLetterToUpper
    {
        public static string GetText(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;

            return texto.Substring(0, 1).ToUpper() + texto.Substring(1);
        }
    }
}
