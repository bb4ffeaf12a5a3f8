/*
 * Models one job entry with employer, post, duties, dates, salary, leaving reason and ett, for
 * binding in a list. Its setters raise PropertyChanged on every assignment, with no equality
 * check, and none of them touches unSavedChanges, which changes only when assigned directly or
 * copied. The parameterless constructor defers to InitObject.Init, while the copy constructor
 * takes a field-by-field snapshot; _fechas derives the display range from the two dates.
 */
using Melbenia.App.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Melbenia.App.Utilities;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    public class Experiencia : INotifyPropertyChanged
    {
        private int _codigo;
        private string _empresa;
        private string _puesto;
        private string _funciones;
        private DateTime _fechaentrada;
        private DateTime _fechasalida;
        private int _salario;
        private string _motivo;
        private string _ett;
        private List<string> _listaErrores;
        private int _result;
        private bool _unsavedchanges;
        private bool _trabajando;

        /* EVENT HANDLER */
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        public Experiencia()
        {
            InitObject<Experiencia>.Init(this);
        }

        /// <summary>
        /// Every value is copied through the public setters; because List&lt;string&gt; is a
        /// reference type, the copy and the source share one listaErrores instance, so a message
        /// added to one shows in the other. InitObject.Init is not called on this path.
        /// </summary>
        public Experiencia(Experiencia item)
        {
            this.codigo = item.codigo;
            this.empresa = item.empresa;
            this.puesto = item.puesto;
            this.funciones = item.funciones;
            this.fechaentrada = item.fechaentrada;
            this.fechasalida = item.fechasalida;
            this.salario = item.salario;
            this.motivo = item.motivo;
            this.ett = item.ett;
            this.listaErrores = item.listaErrores;
            this.result = item.result;
            this.unSavedChanges = item.unSavedChanges;
            this.trabajando = item.trabajando;
        }

        public int codigo
        {
            get { return _codigo; }
            set { _codigo = value; OnPropertyChanged(); }
        }

        /* 
         * The xamarin forms view (in this case listview using template) requires that the binding property be public WITH a getter and setter but even though we only need a getter, the setter is still required. Then we can ignore the value received by the setter on the class level. 
         */
        public string _fechas
        {
            // Recomputed on each read in the current culture's short date format; it raises no
            // PropertyChanged of its own, so changing fechaentrada or fechasalida does not refresh
            // a view bound only to _fechas.
            get { return fechaentrada.ToShortDateString() + " - " + fechasalida.ToShortDateString(); }
            set { }
        }

        public string empresa
        {
            get { return _empresa; }
            set { _empresa = value; OnPropertyChanged(); }
        }

        public string puesto
        {
            get { return _puesto; }
            set { _puesto = value; OnPropertyChanged(); }
        }

        public string funciones
        {
            get { return _funciones; }
            set { _funciones = value; OnPropertyChanged(); }
        }

        public DateTime fechaentrada
        {
            get { return _fechaentrada; }
            set { _fechaentrada = value; OnPropertyChanged(); }
        }

        public DateTime fechasalida
        {
            get { return _fechasalida; }
            set { _fechasalida = value; OnPropertyChanged(); }
        }

        public int salario
        {
            get { return _salario; }
            set { _salario = value; OnPropertyChanged(); }
        }

        public string motivo
        {
            get { return _motivo; }
            set { _motivo = value; OnPropertyChanged(); }
        }

        public string ett
        {
            get { return _ett; }
            set { _ett = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Neither listaErrores nor result raises PropertyChanged; both skip assignment of an equal
        /// value.
        /// </summary>
        public List<string> listaErrores
        {
            get { return _listaErrores; }
            set { if (_listaErrores == value)
                    return;
                _listaErrores = value;
            }
        }

        public int result
        {
            get { return _result; }
            set { if (_result == value)
                    return;
                _result = value;
            }
        }

        /// <summary>
        /// Set only by direct assignment or the copy constructor; the data setters here do not set
        /// it, unlike in DatoPersonal.
        /// </summary>
        public bool unSavedChanges
        {
            get { return _unsavedchanges; }
            set { _unsavedchanges = value; }
        }
        /// <summary>
        /// Stored independently of fechasalida; nothing here clears or ignores the exit date when
        /// trabajando is true.
        /// </summary>
        public bool trabajando
        {
            get { return _trabajando; }
            set { _trabajando = value; OnPropertyChanged(); }
        }
    }
}
