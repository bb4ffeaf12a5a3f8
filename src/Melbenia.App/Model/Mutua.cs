/*
 * Plain record describing an insurer office, with site, type, delegation, name, address, locality,
 * phone, hours and notes. All nine properties are simple string stores with no validation,
 * formatting or change notification. Values come and go as raw text, so any parsing of phone or
 * hours has to happen elsewhere.
 */
namespace Melbenia.App.Model
{
    public class Mutua
    {
        string _sede;
        string _tipo;
        string _delegacion;
        string _nombre;
        string _direccion;
        string _localidad;
        string _telefono;
        string _horario;
        string _observaciones;

        /// <summary>
        /// Site and delegation are separate text fields; nothing here links or checks them.
        /// </summary>
        public string sede
        {
            get => _sede;
            set => _sede = value;
        }

        public string tipo
        {
            get => _tipo;
            set => _tipo = value;
        }

        public string delegacion
        {
            get => _delegacion;
            set => _delegacion = value;
        }

        public string nombre
        {
            get => _nombre;
            set => _nombre = value;
        }

        public string direccion
        {
            get => _direccion;
            set => _direccion = value;
        }

        public string localidad
        {
            get => _localidad;
            set => _localidad = value;
        }

        /// <summary>
        /// Stored as text, so spaces, prefixes and separators are kept as given.
        /// </summary>
        public string telefono
        {
            get => _telefono;
            set => _telefono = value;
        }

        /// <summary>
        /// Free text; no time parsing is done here.
        /// </summary>
        public string horario
        {
            get => _horario;
            set => _horario = value;
        }

        /// <summary>
        /// Free-form notes, possibly null or empty.
        /// </summary>
        public string observaciones
        {
            get => _observaciones;
            set => _observaciones = value;
        }
    }
}
