/*
 * Holds one screening question tied to an offer, with its text, the expected boolean answer and
 * the answer the user gave. The two answer properties raise PropertyChanged on each set, so bound
 * toggles update. The code, offer and question text are plain stores.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    public class KillerQuestion : INotifyPropertyChanged
    {
        int _codigo;
        int _codOferta;
        string _pregunta;
        bool _respuesta;
        bool _respuestaUser;

        

        /// <summary>
        /// Identity fields and text are set once from data and do not notify.
        /// </summary>
        public int codigo
        {
            get => _codigo;
            set => _codigo = value;
        }
        public int codOferta
        {
            get => _codOferta;
            set => _codOferta = value;
        }

        public string pregunta
        {
            get => _pregunta;
            set => _pregunta = value;
        }
        
        public bool respuesta
        {
            get => _respuesta;
            // Notifies on every assignment, whether or not the value changed.
            set { _respuesta = value; OnPropertyChanged();  }
        }
        /// <summary>
        /// propiedad auxiliar que guarda la respuesta que el usuario dio esta pregunta al postularse a una oferta
        /// </summary>
        public bool respuestaUser
        {
            get => _respuestaUser;
            // Raises PropertyChanged as respuesta does, keeping the two answers visible to
            // bindings.
            set { _respuestaUser = value; OnPropertyChanged(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName yields "respuesta" or "respuestaUser" depending on the caller.
        /// </summary>
        void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
