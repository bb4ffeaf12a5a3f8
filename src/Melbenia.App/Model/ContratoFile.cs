/*
 * Describes one file that belongs to a contract, with its code, signature markers, path and
 * description. Every property except numContrato raises PropertyChanged on each assignment, and
 * FileName is built on demand from descripcion and numContrato.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    public class ContratoFile : INotifyPropertyChanged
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

        private int _numContrato;
        private int _codigo;
        /// <summary>
        /// firmado and firmaDNIE are strings, not flags; their content is not checked here.
        /// </summary>
        private string _firmado;
        private string _firmaDNIE;
        private string _ruta;
        private string _descripcion;

        public int numContrato
        {
            get { return _numContrato; }
            set { _numContrato = value; }
        }
        public int codigo
        {
            get { return _codigo; }
            set { _codigo = value; OnPropertyChanged();}
        }
        public string firmado
        {
            get { return _firmado; }
            set { _firmado = value; OnPropertyChanged();}
        }
        public string firmaDNIE
        {
            get { return _firmaDNIE;}
            set { _firmaDNIE = value; OnPropertyChanged();}
        }

        public string ruta
        {
            get { return _ruta;}
            set { _ruta = value; OnPropertyChanged();}
        }
        public string descripcion
        {
            get { return _descripcion; }
            set { _descripcion = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Computed on each read with no notification of its own, e.g. descripcion "Anexo" and
        /// numContrato 42 give "Anexo_42.pdf"; a null descripcion yields "_42.pdf", since
        /// interpolation writes null as empty.
        /// </summary>
        public string FileName
        {
            get { return $"{descripcion}_{numContrato}.pdf"; }
        }
    }
}
