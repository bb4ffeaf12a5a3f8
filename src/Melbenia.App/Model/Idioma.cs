/*
 * Defines a bindable record of one language entry with a code, a level, a qualification and the
 * language itself. Each of these four data properties raises PropertyChanged on every assignment.
 * The record also carries the same helper state as the training record: an error list, an integer
 * result and an unsaved-changes flag. New instances go through the shared generic initialiser, and
 * the copy constructor copies values property by property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    public class Idioma:INotifyPropertyChanged
    {
        int _codigo;
        string _nivel;
        string _titulacion;
        string _idioma;


        // helper classes
        List<string> _listaErrores;
        int _result;
        bool _unsavedchanges;

        /// <summary>
        /// Delegates default setup to the shared initialiser, typed to this class.
        /// </summary>
        public Idioma()
        {
            Utilities.InitObject<Melbenia.App.Model.Idioma>.Init(this);
        }

        /// <summary>
        /// Skips the shared initialiser and assigns through the setters; the error list is shared
        /// by reference with the source item, not duplicated.
        /// </summary>
        public Idioma(Idioma item)
        {
            codigo = item.codigo;
            nivel = item.nivel;
            titulacion = item.titulacion;
            idioma = item.idioma;

            listaErrores = item.listaErrores;
            result = item.result;
            unSavedChanges = item.unSavedChanges;
        }

        public int codigo
        {
            get { return _codigo; }
            // Raises PropertyChanged unconditionally, even if the value is unchanged.
            set { _codigo = value; OnPropertyChanged(); }
        }

        public string nivel
        {
            get { return _nivel; }
            set { _nivel = value; OnPropertyChanged(); }
        }

        public string titulacion
        {
            get { return _titulacion; }
            set { _titulacion = value; OnPropertyChanged(); }
        }

        public string idioma
        {
            get { return _idioma; }
            set { _idioma = value; OnPropertyChanged(); }
        }

        public List<String> listaErrores
        {
            get { return _listaErrores; }
            set
            {
                // Comparison is by reference, so only the same list instance is skipped.
                if (_listaErrores == value) return;
                _listaErrores = value;
            }
        }
        public int result
        {
            get { return _result; }
            set
            {
                if (_result == value) return;
                _result = value;
            }
        }

        /// <summary>
        /// Plain flag with no notification; callers set and read it directly.
        /// </summary>
        public bool unSavedChanges
        {
            get { return _unsavedchanges; }
            set { _unsavedchanges = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The property name comes from CallerMemberName, so setters call this with no argument.
        /// </summary>
        void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
