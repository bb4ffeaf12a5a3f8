/*
 * Holds a province as a string code and a name. Each setter returns early when the new value
 * equals the stored one. The type is marked serializable and implements INotifyPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Melbenia.App.Model
{
    [Serializable]
    public class Provincia:INotifyPropertyChanged
    {
        /// <summary>
        /// Code kept as a string, so formatted codes with leading zeros survive unchanged.
        /// </summary>
        string _codigo;

        string _nombre;

        public string codigo
        {
            get { return _codigo; }
            set
            {
                // Value comparison on strings; null compared to null counts as equal and is
                // skipped.
                if (_codigo == value) return;
                _codigo = value;
            }
        }

        public string nombre
        {
            get { return _nombre; }
            set
            {
                if (_nombre == value) return;
                _nombre = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Takes the caller's name by default via CallerMemberName.
        /// </summary>
        void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
