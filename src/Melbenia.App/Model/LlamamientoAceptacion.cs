/*
 * Carries a reply to a call-up: its identifier, an integer acceptance value, a site and a CV code
 * held as a string.
 */
namespace Melbenia.App.Model
{
    public class LlamamientoAceptacion
    {
        public int llid { get; set; }
        public int aceptado { get; set; }
        public string sede { get; set; }
        public string codcv { get; set; }
    }
}
