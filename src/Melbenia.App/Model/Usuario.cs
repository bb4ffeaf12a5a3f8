/*
 * Bindable model holding Email, Password, sede, DNI, a registration flag, two rpgd flags, an error
 * list and a result code. Setters store the value and then raise PropertyChanged with the
 * property's name through the single OnPropertyChanged helper. Setters differ in whether they skip
 * unchanged values, so how many notifications fire depends on which property is set.
 */
using Xamarin.Forms.Internals;
using System.ComponentModel;
using System.Collections.Generic;

namespace Melbenia.App.Model
{
    /// <summary>
    /// Serializable marks the type for runtime serialization; Preserve keeps it from being stripped
    /// by the linker.
    /// </summary>
    [System.Serializable]
    [Preserve]
    public class Usuario : INotifyPropertyChanged
    {
        private string _email;
        private string _password;
        private string _sede;
        private string _dni;
        private bool _nuevoRegistro;
        private bool _rpgd1;
        private bool _rpgd2;
        private List<string> _listaErrores;
        private int _result;

        public string Email
        {
            get { return _email; }
            // Email, Password, sede, DNI and nuevoRegistro notify on every assignment, even when
            // the value is unchanged.
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }

        public string sede
        {
            get { return _sede; }
            set
            {
                _sede = value;
                OnPropertyChanged("sede");
            }
        }
        public string DNI
        {
            get { return _dni; }
            set
            {
                _dni = value;
                OnPropertyChanged("DNI");
            }
        }
        public bool nuevoRegistro
        {
            get { return _nuevoRegistro; }
            set
            {
                _nuevoRegistro = value;
                OnPropertyChanged("nuevoRegistro");
            }
        }
        public bool rpgd1
        { get { return _rpgd1; } set 
            {
                // Equal values return early, so setting rpgd1 to its current value raises no
                // event.
                if (_rpgd1 == value)
                    return;
                _rpgd1 = value;
                OnPropertyChanged("rpgd1");
            } }
        public bool rpgd2
        { get { return _rpgd2; } set
            {   
                if (_rpgd2 == value)
                    return;
                _rpgd2 = value;
                OnPropertyChanged("rpgd2");
            } }
        public List<string> listaErrores
        {

            get { return _listaErrores; }
            // Compares by reference and never raises PropertyChanged, so bindings do not see a
            // newly assigned list.
            set 
            {
                if (_listaErrores == value)
                    return;
                _listaErrores = value;
            }
        
        }
        public int result
        {

                get { return _result; }
                set 
                {
                if (_result == value)
                        return;
                _result = value;
                OnPropertyChanged("result");
                }
        }

        #region Property Changed Handling
        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyname = null)
        {
            // Does nothing when no handler is attached; callers pass names explicitly, so
            // CallerMemberName is only a fallback.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
        #endregion
    }
}
