using System;
using System.Collections.Generic;
using System.ComponentModel;
using Melbenia.App.Resources;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    public class Contrato : INotifyPropertyChanged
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
        private string _nombreEmpresa;
        private DateTime _fInicio;
        private DateTime _fFin;
        private string _categoria;
        private string _codContrato;
        private bool _todoFirmado;
        /// <summary>
        /// Holds the ContratoFile items of this contract; replacing the list or adding items to it
        /// raises no notification from this class.
        /// </summary>
        private List<ContratoFile> _listaFiles;

        public int numContrato
        {
            get { return _numContrato; }
            set { _numContrato = value; }
        }
        public string nombreEmpresa
        {
            get { return _nombreEmpresa; }
            set { _nombreEmpresa = value; }
        }
        public DateTime fInicio
        {
            get { return _fInicio; }
            set { _fInicio = value; }
        }
        public DateTime fFin
        {
            get { return _fFin; }
            set { _fFin = value; }
        }
        public string categoria
        {
            get { return _categoria; }
            set { _categoria = value; }
        }
        public string codContrato
        {
            get { return _codContrato; }
            set { _codContrato = value; }
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even with an unchanged value, since there is
        /// no equality guard; nothing here derives it from the files in listaFiles.
        /// </summary>
        public bool todoFirmado
        {
            get { return _todoFirmado;}
            set { _todoFirmado = value; OnPropertyChanged(); }
        }
        public List<ContratoFile> listaFiles
        {
            get { return _listaFiles; }
            set { _listaFiles = value; }
        }
    }
}
