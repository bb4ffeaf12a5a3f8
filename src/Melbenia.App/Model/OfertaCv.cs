/*
 * Holds one application linking an offer code to a CV code, with registration time, origin, status
 * codes, a cover letter and several screening and rating flags. Every property is a plain store;
 * no setter raises PropertyChanged, so bound views pick up values only when they read them again.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    public class OfertaCv:INotifyPropertyChanged
    {
        int _codOferta;
        int _codCv;
        /// <summary>
        /// fechaIns is a DateTime, while fechaEn and horaEn below hold date and time as separate
        /// strings.
        /// </summary>
        DateTime _fechaIns;
        string _origen;
        /// <summary>
        /// codEstado and codEstadoFinal are independent integers; setting one leaves the other
        /// unchanged.
        /// </summary>
        int _codEstado;
        string _carta;
        bool _notificado;
        /// <summary>
        /// Filter and question pass flags are separate booleans, each defaulting to false.
        /// </summary>
        bool _pasaElFiltro;
        bool _pasaPreguntas;
        /// <summary>
        /// malValorado and bienValorado are not tied together, so both can be true or both false.
        /// </summary>
        bool _malValorado;
        string _fechaEn;
        string _horaEn;
        string _valoracion;
        bool _bienValorado;
        int _codEstadoFinal;

        public int codOferta
        {
            get => _codOferta;
            set => _codOferta = value;
        }

        public int codCv
        {
            get => _codCv;
            set => _codCv = value;
        }

        public DateTime fechaIns
        {
            get => _fechaIns;
            set => _fechaIns = value;
        }

        public string origen
        {
            get => _origen;
            set => _origen = value;
        }

        public int codEstado
        {
            get => _codEstado;
            set => _codEstado = value;
        }

        public string carta
        {
            get => _carta;
            set => _carta = value;
        }

        public bool notificado
        {
            get => _notificado;
            set => _notificado = value;
        }

        public bool pasaElFiltro
        {
            get => _pasaElFiltro;
            set => _pasaElFiltro = value;
        }

        public bool pasaPreguntas
        {
            get => _pasaPreguntas;
            set => _pasaPreguntas = value;
        }

        public bool malValorado
        {
            get => _malValorado;
            set => _malValorado = value;
        }

        /// <summary>
        /// Text values; nothing here parses or checks their format.
        /// </summary>
        public string fechaEn
        {
            get => _fechaEn;
            set => _fechaEn = value;
        }

        public string horaEn
        {
            get => _horaEn;
            set => _horaEn = value;
        }

        /// <summary>
        /// Free-text rating stored beside the two rating flags, with nothing keeping them
        /// consistent.
        /// </summary>
        public string valoracion
        {
            get => _valoracion;
            set => _valoracion = value;
        }

        public bool bienValorado
        {
            get => _bienValorado;
            set => _bienValorado = value;
        }

        public int codEstadoFinal
        {
            get => _codEstadoFinal;
            set => _codEstadoFinal = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Builds the event from the caller's member name when one is given.
        /// </summary>
        void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
