/*
 * Defines one selectable reason with an id, a display text and a visibility flag. Only visible
 * raises PropertyChanged, so bound views can show or hide the reason at run time.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    public class MotivoBaja:INotifyPropertyChanged
    {
        int _id;
        string _texto;
        bool _visible;

        public int id
        {
            get => _id;
            // Id and text are plain stores and do not notify.
            set => _id = value;
        }

        public string texto
        {
            get => _texto;
            set => _texto = value;
        }

        public bool visible
        {
            get => _visible;
            // Notifies on every set, even when the flag is unchanged.
            set { _visible = value; OnPropertyChanged();  }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
