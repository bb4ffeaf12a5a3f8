/*
 * Minimal record pairing an offer code with the delegation text for an offer the user applied to.
 */
namespace Melbenia.App.Model
{
    public class OfertaInscrita
    {
        int _codOferta;
        string _delegacion;

        public int codOferta
        {
            get => _codOferta;
            set => _codOferta = value;
        }

        public string delegacion
        {
            get => _delegacion;
            set => _delegacion = value;
        }
    }
}
