/*
 * Defines a bindable record of one computing skill, with a code, a level and an application name.
 * These three data properties raise PropertyChanged on every assignment. The record carries the
 * same helper state as the other skill records: an error list, an integer result and an
 * unsaved-changes flag, none of which notify. New instances run the shared generic initialiser,
 * and the copy constructor assigns property by property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    public class Informatica : INotifyPropertyChanged
    {
        int _codigo;
        string _nivel;
        string _aplicacion;
       

        // helper classes
        List<string> _listaErrores;
        int _result;
        bool _unsavedchanges;

        /// <summary>
        /// Passes this instance to the shared initialiser typed to this class.
        /// </summary>
        public Informatica()
        {
            Utilities.InitObject<Melbenia.App.Model.Informatica>.Init(this);
        }

        /// <summary>
        /// Does not run the shared initialiser; listaErrores ends up pointing at the source item's
        /// list rather than a new one.
        /// </summary>
        public Informatica(Informatica item)
        {
            codigo = item.codigo;
            nivel = item.nivel;
            aplicacion = item.aplicacion;

            listaErrores = item.listaErrores;
            result = item.result;
            unSavedChanges = item.unSavedChanges;
        }

        public int codigo
        {
            get { return _codigo; }
            // Notifies on every assignment, including a repeat of the same value.
            set { _codigo = value; OnPropertyChanged(); }
        }

        public string nivel
        {
            get { return _nivel; }
            set { _nivel = value; OnPropertyChanged(); }
        }

        public string aplicacion
        {
            get { return _aplicacion; }
            set { _aplicacion = value; OnPropertyChanged(); }
        }

        public List<String> listaErrores
        {
            get { return _listaErrores; }
            set
            {
                // Reference check only; a new list with the same strings still replaces the stored
                // one.
                if (_listaErrores == value) return;
                _listaErrores = value;
            }
        }
        public int result
        {
            get { return _result; }
            set
            {
                // Unchanged values return early; changed values are stored without notification.
                if (_result == value) return;
                _result = value;
            }
        }

        public bool unSavedChanges
        {
            get { return _unsavedchanges; }
            set { _unsavedchanges = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the property name; with no subscribers the call does nothing.
        /// </summary>
        void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }

 
}
