/*
 * Defines a bindable record of one training entry with level, centre, qualification, year, hours
 * and a completed flag, plus two read-only display strings built from those fields. Each data
 * property raises PropertyChanged on every set, and the notification carries that property's own
 * name. The record also carries helper state: an error list, an integer result and an
 * unsaved-changes flag, none of which raise notifications. New instances go through a shared
 * initialiser, while the copy constructor copies field by field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    [Serializable]
    public class Formacion : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the notifying properties below; each setter writes here and then
        /// raises PropertyChanged.
        /// </summary>
        int _codigo;
        string _nivel;
        string _centro;
        string _titulacion;
        string _ano;
        int _horas;
        bool _titulo;

        // helper classes
        List<string> _listaErrores;
        /// <summary>
        /// Helper state; its setters store values without raising change notifications.
        /// </summary>
        int _result;
        bool _unsavedchanges;

        /// <summary>
        /// Hands the new instance to the shared generic initialiser before any caller touches it.
        /// </summary>
        public Formacion()
        {
            Utilities.InitObject<Melbenia.App.Model.Formacion>.Init(this);
        }

        /// <summary>
        /// Does not chain to the default constructor, so the shared initialiser is not run on
        /// copies. Every assignment goes through the public setters, so the data properties raise
        /// PropertyChanged, but an event created in this constructor has no subscribers yet.
        /// listaErrores copies only the list reference, so the copy and the source share one list.
        /// </summary>
        public Formacion(Formacion item)
        {
            codigo = item.codigo;
            nivel = item.nivel;
            centro = item.centro;
            titulacion = item.titulacion;
            ano = item.ano;
            horas = item.horas;
            titulo = item.titulo;

            listaErrores = item.listaErrores;
            result = item.result;
            unSavedChanges = item.unSavedChanges;
        }

        public int codigo
        {
            get { return _codigo; }
            // Raises the notification even when the new value equals the old one.
            set { _codigo = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Always joins with " - ", so nivel "Grado" and centro "Uni" give "Grado - Uni", and a
        /// null nivel gives " - Uni". Changing nivel or centro notifies only under those names, not
        /// under this one. Assignments are discarded.
        /// </summary>
        public string NivelyCentro
        {
            get { return nivel + " - " + centro; }
            set { }
        }

        public string AnoyHoras
        {
            // Worked cases: ano "X" with horas 40 gives "X - 40 " followed by the hours text; ano
            // empty with horas 40 gives "40 " plus that text; ano "X" with horas 0 gives "X"; and
            // both empty gives "". Zero or negative hours are omitted.
            get {
                string s = string.Empty;             
                if (!string.IsNullOrEmpty(ano)) s = ano;
                if (!string.IsNullOrEmpty(ano) && horas > 0) s = s + " - ";
                if (horas > 0) s = s + horas + " " + Resources.AppResources.txtHoras;
                return s;
            }
            set { }
        }

        public string nivel
        {
            get { return _nivel; }
            set { _nivel = value; OnPropertyChanged(); }
        }

        public string centro
        {
            get { return _centro; }
            set { _centro = value; OnPropertyChanged(); }
        }

        public string titulacion
        {
            get { return _titulacion; }
            set { _titulacion = value; OnPropertyChanged(); }
        }

        public string ano
        {
            get { return _ano; }
            set { _ano = value; OnPropertyChanged(); }
        }

        public int horas
        {
            get { return _horas; }
            set { _horas = value; OnPropertyChanged(); }
        }

        public bool titulo
        {
            get { return _titulo; }
            set { _titulo = value; OnPropertyChanged(); }
        }

        public List<String> listaErrores
        {
            get { return _listaErrores; }
            set
            {
                // Reference comparison: assigning the same list instance is a no-op, but a
                // different list with equal contents replaces it.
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

        public bool unSavedChanges
        {
            get { return _unsavedchanges; }
            set { _unsavedchanges = value; }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, and the null-conditional makes
        /// this a no-op when nothing is subscribed.
        /// </summary>
        void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
