/*
 * Pairs a Usuario with a motivo text as one bindable object; both setters store the value without
 * raising PropertyChanged, so a view bound to it shows whatever the properties held when it first
 * read them.
 */
using System.ComponentModel;
using Melbenia.App.Utilities;
using System.Runtime.CompilerServices;
using Melbenia.App.Resources;

namespace Melbenia.App.Model
{
    public class BajaUsuario : INotifyPropertyChanged
    {
        /* EVENT HANDLER */
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        private Usuario _usuario;
        private string _motivo;

        public Usuario usuario
        {
            get { return _usuario; }
            set { _usuario = value; }
        }

        public string motivo
        {
            get { return _motivo; }
            set { _motivo = value; }
        }
    }
}
