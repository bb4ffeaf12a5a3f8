using System.Collections.Generic;

namespace Melbenia.App.Services
{
    /// <summary>
    /// Oficinas que ya no están operativas: sus candidatos ven el aviso de oficina no disponible y el menú reducido
    /// </summary>
    public static class OficinaCerradaService
    {
        static readonly List<string> _oficinasCerradas = new List<string> { "SABADELL", "TARRAGONA" };

        public static bool CheckOficina(string sede)
        {
            return _oficinasCerradas.Contains((sede ?? string.Empty).ToUpper());
        }
    }
}
