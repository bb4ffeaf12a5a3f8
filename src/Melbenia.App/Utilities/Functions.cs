/*
 * Masks email addresses for display, keeping the first and last characters of the local part and
 * of the domain name before its last dot.
 */
namespace Melbenia.App.Utilities
{
    public static class Functions
    {
        /// <summary>
        /// Oculta parte del email: a****z@d****o.com
        /// </summary>
        public static string ObfuscateEmail(string email)
        {
            if (string.IsNullOrEmpty(email) || !email.Contains("@"))
                return email;

            var partes = email.Split('@');
            var dominio = partes[1];
            var punto = dominio.LastIndexOf('.');

            return Ocultar(partes[0]) + "@" + (punto > 0 ? Ocultar(dominio.Substring(0, punto)) + dominio.Substring(punto) : Ocultar(dominio));
        }

        static string Ocultar(string texto)
        {
            // Parts of one or two characters are fully starred, since keeping both ends would show
            // them whole.
            if (texto.Length <= 2)
                return new string('*', texto.Length);

            return texto[0] + new string('*', texto.Length - 2) + texto[texto.Length - 1];
        }
    }
}
