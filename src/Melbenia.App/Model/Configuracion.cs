/*
 * Holds an account's current and requested email and password, plus codcv and sede, as a bindable
 * object for a settings form. The email and password setters raise PropertyChanged on every
 * assignment, even when the value is unchanged, while codcv, sede and listaErrores update
 * silently. The parameterless constructor hands the new instance to InitObject.Init; the copy
 * constructor instead copies seven values one by one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Melbenia.App.Utilities;
using System.Runtime.CompilerServices;
using Melbenia.App.Resources;

namespace Melbenia.App.Model
{ 
    public class Configuracion : INotifyPropertyChanged
    {
        private int _codcv;
        private string _sede;
        private string _email;
        private string _newEmail;
        private string _password;
        private string _newPassword;
        private string _newPasswordConfirm;
        /* EVENT HANDLER */
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        /// <summary>
        /// Error messages for the form; its setter ignores reassignment of the same list reference
        /// and raises no change notification.
        /// </summary>
        private List<string> _listaErrores;

        public Configuracion()
        {
            InitObject<Configuracion>.Init(this);
        }

        /// <summary>
        /// Copies through the public setters while no PropertyChanged handler can be attached yet,
        /// so nothing is notified; listaErrores is not copied and InitObject.Init is not called on
        /// this path.
        /// </summary>
        public Configuracion(Configuracion item)
        {
            this.codcv = item.codcv;
            this.sede = item.sede;
            this.email = item.email;
            this.newEmail = item.newEmail;
            this.password = item.password;
            this.newPassword = item.newPassword;
            this.newPasswordConfirm = item.newPasswordConfirm;
        }

        public int codcv
        {
            get { return _codcv; }
            set { _codcv = value; }
        }

        public string sede
        {
            get { return _sede; }
            set { _sede = value; }
        }

        public string email
        {
            get { return _email; }
            set { _email = value; OnPropertyChanged(); }
        }

        public string newEmail
        {
            get { return _newEmail; }
            set { _newEmail = value; OnPropertyChanged(); }
        }

        public string password
        {
            get { return _password; }
            set { _password = value; OnPropertyChanged(); }
        }

        public string newPassword
        {
            get { return _newPassword; }
            set { _newPassword = value; OnPropertyChanged(); }
        }

        public string newPasswordConfirm
        {
            get { return _newPasswordConfirm; }
            set { _newPasswordConfirm = value; OnPropertyChanged(); }
        }
        public List<string> listaErrores
        {
            get { return _listaErrores; }
            set { if (_listaErrores == value)
                    return;
                _listaErrores = value;
            }
        }
    }
}
