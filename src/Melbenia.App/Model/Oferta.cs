/*
 * Defines a job offer record with identity codes, dates, location, contract, schedule and salary
 * data, plus free-text requirement sections and several integer classification codes. Almost every
 * property is a plain get/set over its backing field and raises no notification, because these
 * values are loaded and then only read. The one exception is inscrito, which raises
 * PropertyChanged so a bound view can reflect whether the user has applied. Dates are DateTime
 * values that default to DateTime.MinValue when never set, and all boolean flags default to false.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    public class Oferta:INotifyPropertyChanged
    {
        /// <summary>
        /// Offer code and order code are two separate integer identifiers.
        /// </summary>
        int _codigo;
        int _codPedido;
        /// <summary>
        /// fecha and fechaFin are DateTime; until assigned each holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        DateTime _fecha;
        string _puestoVacante;
        string _localidad;
        string _provincia;
        /// <summary>
        /// Free-text requirement, language, contract and schedule fields, stored as received.
        /// </summary>
        string _requisitosDeseados;
        string _idiomas;
        string _tipoContrato;
        string _jornada;
        string _salario;
        string _variable;
        /// <summary>
        /// Boolean flags default to false until assigned.
        /// </summary>
        bool _disponViajar;
        string _delegacion;
        bool _visibleEnWeb;
        string _pais;
        string _tipo;
        bool _cerrada;
        /// <summary>
        /// Descriptive sections kept as raw text with no length limits or trimming.
        /// </summary>
        string _area;
        string _dependencia;
        string _funciones;
        string _disponibilidad;
        string _competencias;
        string _formacionBase;
        string _experiencia;
        string _informatica;
        /// <summary>
        /// Backing field for ubicacion; the property and field names differ in spelling.
        /// </summary>
        string _ubicaion;
        string _horario;
        DateTime _fechaFin;
        /// <summary>
        /// Integer classification codes; their meanings are not defined in this class.
        /// </summary>
        int _areaFuncional;
        int _puestos;
        int _sectores;
        int _localizacion;
        string _jobOferta;
        /// <summary>
        /// Stored as a double, unlike the string jornada field.
        /// </summary>
        double _tipoJornada;
        string _ubicacionSimulada;
        /// <summary>
        /// Salary is held three ways: salario as text, salarioOrden as an int and salarioSegunValia
        /// as a flag, with nothing here keeping them in step.
        /// </summary>
        bool _salarioSegunValia;
        int _salarioOrden;
        string _descripcion;
        string _descTipoContrato;

        /// <summary>
        /// Per-user state rather than offer data; it is the only field with a notifying setter.
        /// </summary>
        bool _inscrito;

        public int codigo
        {
            get => _codigo;
            set => _codigo = value;
        }

        public int codPedido
        {
            get => _codPedido;
            set => _codPedido = value;
        }

        /// <summary>
        /// Plain store; setting it does not touch fechaFin.
        /// </summary>
        public DateTime fecha
        {
            get => _fecha;
            set => _fecha = value;
        }

        public string puestoVacante
        {
            get => _puestoVacante;
            set => _puestoVacante = value;
        }

        public string localidad
        {
            get => _localidad;
            set => _localidad = value;
        }

        public string provincia
        {
            get => _provincia;
            set => _provincia = value;
        }

        public string requisitosDeseados
        {
            get => _requisitosDeseados;
            set => _requisitosDeseados = value;
        }

        public string idiomas
        {
            get => _idiomas;
            set => _idiomas = value;
        }

        /// <summary>
        /// descTipoContrato is a separate property; neither one updates the other.
        /// </summary>
        public string tipoContrato
        {
            get => _tipoContrato;
            set => _tipoContrato = value;
        }

        public string jornada
        {
            get => _jornada;
            set => _jornada = value;
        }

        public string salario
        {
            get => _salario;
            set => _salario = value;
        }

        public string variable
        {
            get => _variable;
            set => _variable = value;
        }

        public bool disponViajar
        {
            get => _disponViajar;
            set => _disponViajar = value;
        }

        public string delegacion
        {
            get => _delegacion;
            set => _delegacion = value;
        }

        public bool visibleEnWeb
        {
            get => _visibleEnWeb;
            set => _visibleEnWeb = value;
        }

        public string pais
        {
            get => _pais;
            set => _pais = value;
        }

        public string tipo
        {
            get => _tipo;
            set => _tipo = value;
        }

        public bool cerrada
        {
            get => _cerrada;
            set => _cerrada = value;
        }

        public string area
        {
            get => _area;
            set => _area = value;
        }

        public string dependencia
        {
            get => _dependencia;
            set => _dependencia = value;
        }

        public string funciones
        {
            get => _funciones;
            set => _funciones = value;
        }

        public string disponibilidad
        {
            get => _disponibilidad;
            set => _disponibilidad = value;
        }

        public string competencias
        {
            get => _competencias;
            set => _competencias = value;
        }

        public string formacionBase
        {
            get => _formacionBase;
            set => _formacionBase = value;
        }

        public string experiencia
        {
            get => _experiencia;
            set => _experiencia = value;
        }

        public string informatica
        {
            get => _informatica;
            set => _informatica = value;
        }

        /// <summary>
        /// Exposes _ubicaion under the name ubicacion; bindings and serializers see only this name.
        /// </summary>
        public string ubicacion
        {
            get => _ubicaion;
            set => _ubicaion = value;
        }

        public string horario
        {
            get => _horario;
            set => _horario = value;
        }

        public DateTime fechaFin
        {
            get => _fechaFin;
            set => _fechaFin = value;
        }

        public int areaFuncional
        {
            get => _areaFuncional;
            set => _areaFuncional = value;
        }

        public int puestos
        {
            get => _puestos;
            set => _puestos = value;
        }

        public int sectores
        {
            get => _sectores;
            set => _sectores = value;
        }

        public int localizacion
        {
            get => _localizacion;
            set => _localizacion = value;
        }

        public string jobOferta
        {
            get => _jobOferta;
            set => _jobOferta = value;
        }

        /// <summary>
        /// Fractional values are allowed because the type is double.
        /// </summary>
        public double tipoJornada
        {
            get => _tipoJornada;
            set => _tipoJornada = value;
        }

        /// <summary>
        /// A separate location string alongside ubicacion, localidad and provincia.
        /// </summary>
        public string ubicacionSimulada
        {
            get => _ubicacionSimulada;
            set => _ubicacionSimulada = value;
        }

        public bool salarioSegunValia
        {
            get => _salarioSegunValia;
            set => _salarioSegunValia = value;
        }

        /// <summary>
        /// Integer companion to the text salary; the two are assigned independently.
        /// </summary>
        public int salarioOrden
        {
            get => _salarioOrden;
            set => _salarioOrden = value;
        }

        public string descripcion
        {
            get => _descripcion;
            set => _descripcion = value;
        }

        public string descTipoContrato
        {
            get => _descTipoContrato;
            set => _descTipoContrato = value;
        }

        public bool inscrito
        {
            get => _inscrito;
            // Raises PropertyChanged on every assignment, so a list bound to offers can refresh an
            // applied marker.
            set { _inscrito = value; OnPropertyChanged();  }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName passes "inscrito", the only caller in this class.
        /// </summary>
        void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
