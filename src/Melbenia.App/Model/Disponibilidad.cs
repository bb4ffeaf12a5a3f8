/*
 * Records a disponible flag for a codcv and sede pair, all as plain auto-properties.
 */
namespace Melbenia.App.Model
{
    public class Disponibilidad
    {
        public string codcv { get; set; }
        public string sede { get; set; }
        public bool disponible { get; set; }
    }
}
