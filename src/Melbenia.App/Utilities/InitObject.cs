namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Punto de inicialización común de los objetos del modelo; sus valores por defecto los fijan sus propios campos
    /// </summary>
    public static class InitObject<T>
    {
        public static void Init()
        {
        }
    }
}
