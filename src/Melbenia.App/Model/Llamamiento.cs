/*
 * Plain data record for one call-up, with an identifier, an order code and descriptive job
 * details. Every field is a simple auto-property with no validation or notification.
 */
namespace Melbenia.App.Model
{
    public class Llamamiento
    {
        public int llid { get; set; }
        public int codPedido { get; set; }
        public string empresa { get; set; }
        /// <summary>
        /// Start and end values are kept as text; nothing here parses them.
        /// </summary>
        public string alta { get; set; }
        public string baja { get; set; }
        public string puesto { get; set; }
        public string horario { get; set; }
        public string funciones { get; set; }
        public string seccion { get; set; }
        public string centro { get; set; }
        public string salario { get; set; }
    }
}
