/*
 * Records a candidate's yes/no answer to one screening question for one offer, keyed by question,
 * offer and CV codes. All four properties are plain stores with no notification.
 */
namespace Melbenia.App.Model
{
    public class KQRespuesta
    {
        int _codPregunta;
        int _codOferta;
        int _codCv;
        bool _respuesta;

        public int codPregunta
        {
            get => _codPregunta;
            set => _codPregunta = value;
        }

        public int codOferta
        {
            get => _codOferta;
            set => _codOferta = value;
        }

        public int codCv
        {
            get => _codCv;
            set => _codCv = value;
        }

        public bool respuesta
        {
            get => _respuesta;
            set => _respuesta = value;
        }
    }
}
