namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Punto de inicialización común de los objetos del modelo: las propiedades string que estén a null empiezan vacías
    /// </summary>
    public static class InitObject<T>
    {
        public static void Init(T objeto)
        {
            foreach (var propiedad in typeof(T).GetProperties())
            {
                // Read-only and non-string properties are skipped. Strings that already hold a
                // value, even an empty one, keep it.
                if (propiedad.PropertyType == typeof(string) && propiedad.CanWrite && propiedad.GetValue(objeto) == null)
                    propiedad.SetValue(objeto, string.Empty);
            }
        }
    }
}
