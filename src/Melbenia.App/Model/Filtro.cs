/*
 * Holds a numeric valor, an operando string and a tipo string as one bindable object; all three
 * setters store values without raising PropertyChanged, so views bound to a Filtro read them once.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    public class Filtro : INotifyPropertyChanged
    {
        private int _valor;
        private string _operando;
        private string _tipo;

        /// <summary>
        /// valor is an int, so fractional values cannot be held.
        /// </summary>
        public int valor
        {
            get { return _valor; }
            set { _valor = value; }
        }
        public string operando
        {
            get { return _operando; }
            set { _operando = value; }
        }
        public string tipo
        {
            get { return _tipo; }
            set { _tipo = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }
    }
}
