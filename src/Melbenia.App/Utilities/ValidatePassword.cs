using System.Linq;

namespace Melbenia.App.Utilities
{
    public static class ValidatePassword
    {
        /// <summary>
        /// Contraseña fuerte: más de 7 caracteres con mayúsculas, minúsculas y números
        /// </summary>
        public static bool checkPasswordStrong(string password)
        {
            return !string.IsNullOrEmpty(password) && password.Length > 7
                && password.Any(char.IsUpper) && password.Any(char.IsLower) && password.Any(char.IsDigit);
        }
    }
}
