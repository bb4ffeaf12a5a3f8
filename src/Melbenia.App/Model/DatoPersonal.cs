/*
 * Holds a person's personal, contact, availability and salary data as a bindable model and checks
 * it before use. Most setters follow one pattern: return early on an unchanged value, raise
 * PropertyChanged, then set unSavedChanges, so the flag shows the data was edited since a caller
 * last cleared it. isModelValid rebuilds listaErrores from a fixed set of rules and returns true
 * only when it stays empty; it also uppercases DNINIE as a side effect. TrimAndUpper and Trim walk
 * the string properties by reflection, so their writes pass through the same setters and can mark
 * the object unsaved.
 */
using Melbenia.App.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.ComponentModel;
using System.Linq;
using Melbenia.App.Utilities;
using System.Runtime.CompilerServices;

namespace Melbenia.App.Model
{
    [Serializable]
    public class DatoPersonal : INotifyPropertyChanged
    {      
        private int _codcv;
        private string _foto;
        private string _nombre;
        private string _apellido1;
        private string _apellido2;
        private string _alias;
        private string _DNINIE;
        private DateTime _fechaNacimiento;
        private string _lugarNacimiento;
        private string _nacionalidad;
        private string _nSS;
        private string _estadoCivil;
        private string _sexo;
        private bool _cobraDesempleo;
        private int _numHijos;
        private bool _minusvalia;
        private bool _cochePropio;
        private ObservableCollection<PermisoConduccion> _permisos;
        private string _telefono;
        private string _movil;
        private string _email;
        private string _direccion;
        private string _CP;
        private string _poblacion;
        private string _nombreMunicipio;
        private string _provincia;
        private bool _djc;
        private bool _dmj;
        private bool _des;
        private bool _dfs;
        private bool _dtm;
        private bool _dtt;
        private bool _dtn;
        private bool _dtp;
        private bool _ddiassueltos;
        private bool _dverano;
        private bool _dnavidad;
        private string _blog;
        private string _linkedin;
        private string _web;
        private int _brutoAnual;
        private int _brutoHora;
        private bool _rpgd1;
        private bool _rpgd2;
        private bool _modelo145;
        private bool _showPlanesAcogida;
        private bool _unsavedchanges;

        /* EVENT HANDLER */
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The compiler fills propertyname with the calling member's name through CallerMemberName,
        /// so setters call it with no argument; with no handler attached the event is null and
        /// nothing is raised.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        private List<string> _listaErrores;

        /// <summary>
        /// Runs every rule below without stopping at the first failure, so one call can report
        /// several messages, e.g. an empty movil plus no turno selected gives two entries. The
        /// strings it inspects must be non-null, since Trim, ToUpper, Length and All are called on
        /// them directly.
        /// </summary>
        public bool isModelValid()
        {
            // A new list each call drops messages from the previous run; being a new reference, it
            // makes the listaErrores setter raise PropertyChanged so bound error views refresh.
            listaErrores = new List<string>();
            
            // Whitespace-only text counts as empty; however many required fields are blank, one
            // shared message is added.
            if(nombre.Trim().Length == 0 || apellido1.Trim().Length == 0 || apellido2.Trim().Length == 0 || sexo.Trim().Length == 0 || 
                lugarNacimiento.Trim().Length == 0 || nacionalidad.Trim().Length == 0 || movil.Trim().Length == 0 || direccion.Trim().Length == 0 || 
                CP.Trim().Length == 0 || provincia.Trim().Length == 0 || nombreMunicipio.Trim().Length == 0  || DNINIE.Trim().Length == 0)
            {
                listaErrores.Add(AppResources.msgErrorCamposObligatorios);
            }

            //Se cambia todo a mayúsculas
            DNINIE = DNINIE.ToUpper();

            //Nos quedamos con las siguientes 9 caracteres para validar. Son ejemplos de NIE válidos con X0 inicial: X0XXXXXXX / Y0XXXXXXX
            string DNIValidar = DNINIE;

            // DNINIE is already uppercase here, so "x0..." matches too; that earlier assignment
            // goes through the setter and marks the object unsaved if the case changed. A
            // 10-character value starting X0 or Y0 loses its second character, e.g. "X012345678"
            // becomes "X12345678", nine characters for NumeroNIF; other values pass unchanged.
            if (DNINIE.Length == 10 && (DNINIE.StartsWith("X0") || DNINIE.StartsWith("Y0")))
            {
                DNIValidar = DNINIE.Substring(0, 1) + DNINIE.Substring(2);    
            }

            // Anything NumeroNIF throws while parsing is caught and reported with the same message
            // as an incorrect number, so malformed input never escapes this method.
            try
            {
                NumeroNIF nif = new NumeroNIF(DNIValidar);

                if (nif.EsCorrecto)
                {
                    // && binds tighter than ||, so this reads (ESPAÑA and TipoNif contains "NIE")
                    // or (not ESPAÑA and TipoNif contains "NIF"). The nationality match is exact
                    // after uppercasing, so "España" matches but " España" with a leading space
                    // does not.
                    if (nacionalidad.ToUpper() == "ESPAÑA" && nif.TipoNif.Contains("NIE") || nacionalidad.ToUpper() != "ESPAÑA" && nif.TipoNif.Contains("NIF"))
                    {
                        listaErrores.Add(AppResources.msgErrorNacionalidad);
                    }
                }
                else
                {
                    listaErrores.Add(AppResources.msgErrorDNINIE);
                }
            }
            catch
            {
                listaErrores.Add(AppResources.msgErrorDNINIE);
            }

            //Regla de validación de la fecha de nacimiento
            if (fechaNacimiento.AddYears(18) > DateTime.Now)
            {
                // The 18th anniversary of fechaNacimiento is compared with the current local time,
                // so a birth date whose 18th anniversary is still ahead fails; a default DateTime
                // value passes this rule.
                listaErrores.Add(AppResources.msgErrorMayor18);
            }

            //Regla de validación del tipo de jornada
            if (djc == false && dmj == false)
            {
                // At least one of djc and dmj must be true; both true is accepted.
                listaErrores.Add(AppResources.msgErrorTipoJornada);
            }

            //Regla de validación de la semana (debe elegir al menos una opción)
            if (des == false && dfs == false)
            {
                // The same at-least-one rule, for des and dfs.
                listaErrores.Add(AppResources.msgErrorSemana);
            }

            //Regla de validación del turno (debe elegir al menos una opción)
            if (dtm == false && dtt == false && dtn == false && dtp == false)
            {
                // At least one of dtm, dtt, dtn and dtp must be true; any combination with one or
                // more passes.
                listaErrores.Add(AppResources.msgErrorTurnos);
            }

            //Regla de validación de la SS
            if (nSS.Length > 0)
            {
                // An empty nSS skips the check; otherwise it needs exactly 12 characters, all
                // digits, e.g. "12345678901" (11 digits) fails, as does any value containing a
                // space.
                if (nSS.All(char.IsDigit) == false || nSS.Length != 12)
                {
                    listaErrores.Add(AppResources.msgErrorSeguridadSocial);
                }
            }

            // Unlike nSS, movil is always checked: empty text fails on its length of 0 even though
            // All returns true for an empty sequence; char.IsDigit also accepts non-ASCII Unicode
            // decimal digits.
            if (!movil.All(char.IsDigit) || movil.Length != 9)
            {
                listaErrores.Add(AppResources.msgErrorMovil);
            }

            // Valid means no rule added a message; callers read listaErrores for the details.
            return listaErrores.Count == 0;
        }

        /// <summary>
        /// Trims and uppercases every public string property except Foto, reading and writing each
        /// by reflection; null values stay null through the ?. operator. Each write goes through
        /// the property's setter, so a value that actually changes raises PropertyChanged and sets
        /// unSavedChanges, while an already-clean value is skipped by the equality guard.
        /// </summary>
        public void TrimAndUpper()
        {
            try
            {
                //Aquí hacemos un trim y un upper a las propiedades string
                foreach (PropertyInfo propiedad in typeof(DatoPersonal).GetProperties())
                {
                    // The name is lowercased before comparing, so the Foto property matches
                    // "foto"; non-string properties such as dates, numbers and permisos are left
                    // alone.
                    if (propiedad.PropertyType == typeof(String) && !propiedad.Name.ToLower().Equals("foto"))
                    {
                        string valor = (string)propiedad.GetValue(this);
                        valor = valor?.Trim().ToUpper();
                        // Any exception is swallowed by the empty catch below, and properties
                        // already processed keep their new values, so a failure part way leaves
                        // the object partly normalized.
                        propiedad.SetValue(this, valor);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Same walk as TrimAndUpper but keeps the case, e.g. "  Ana " becomes "Ana", with the same
        /// Foto exclusion, null handling and setter side effects.
        /// </summary>
        public void Trim()
        {
            try
            {
                //Aquí hacemos un trim a las propiedades string
                foreach (PropertyInfo propiedad in typeof(DatoPersonal).GetProperties())
                {
                    if (propiedad.PropertyType == typeof(String) && !propiedad.Name.ToLower().Equals("foto"))
                    {
                        string valor = (string)propiedad.GetValue(this);
                        valor = valor?.Trim();
                        propiedad.SetValue(this, valor);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Passes the new instance to InitObject&lt;DatoPersonal&gt;.Init before any caller can
        /// attach handlers.
        /// </summary>
        public DatoPersonal()
        {
            InitObject<DatoPersonal>.Init(this);
        }

        /// <summary>
        /// Unlike the personal fields below, codcv neither raises PropertyChanged nor marks the
        /// object unsaved.
        /// </summary>
        public int codcv
        {
            get { return _codcv; }
            set { if (_codcv == value) return;
                _codcv = value;
            }
        }

        /// <summary>
        /// The only string property skipped by TrimAndUpper and Trim, so its content is stored
        /// exactly as assigned.
        /// </summary>
        public string Foto
        {
            get { return _foto; }
            set { if (_foto == value) return;
                _foto = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        /// <summary>
        /// Pattern shared by the edited fields: an equal value returns at once, so re-assigning the
        /// same text neither notifies nor dirties; otherwise PropertyChanged fires before
        /// unSavedChanges is set, so a handler reading the flag during the event still sees its old
        /// value.
        /// </summary>
        public string nombre
        {
            get { return _nombre; }
            set { if (_nombre == value) return;
                _nombre = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string apellido1
        {
            get { return _apellido1; }
            set { if (_apellido1 == value) return;
                _apellido1 = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string apellido2
        {
            get { return _apellido2; }
            set { if (_apellido2 == value) return;
                _apellido2 = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string alias
        {
            get { return _alias; }
            set { if (_alias == value) return;
                _alias = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        /// <summary>
        /// Besides direct edits, isModelValid and TrimAndUpper write the uppercased value back
        /// through this setter.
        /// </summary>
        public string DNINIE
        {
            get { return _DNINIE; }
            set { if (_DNINIE == value) return;
                _DNINIE = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        /// <summary>
        /// DateTime equality includes the time of day, so the same date with a different time
        /// counts as a change and marks the object unsaved.
        /// </summary>
        public DateTime fechaNacimiento
        {
            get { return _fechaNacimiento; }
            set { if (_fechaNacimiento == value) return;
                _fechaNacimiento = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string lugarNacimiento
        {
            get { return _lugarNacimiento; }
            set { if (_lugarNacimiento == value) return;
                _lugarNacimiento = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        /// <summary>
        /// isModelValid compares the uppercased value with "ESPAÑA" to decide which TipoNif is
        /// accepted.
        /// </summary>
        public string nacionalidad
        {
            get { return _nacionalidad; }
            set { if (_nacionalidad == value) return;
                _nacionalidad = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        /// <summary>
        /// May be empty; isModelValid checks its format only when it has at least one character.
        /// </summary>
        public string nSS
        {
            get { return _nSS; }
            set { if (_nSS == value) return;
                _nSS = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string estadoCivil
        {
            get { return _estadoCivil; }
            set { if (_estadoCivil == value) return;
                _estadoCivil = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string sexo
        {
            get { return _sexo; }
            set { if (_sexo == value) return;
                _sexo = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public bool cobraDesempleo
        {
            get { return _cobraDesempleo; }
            set { if (_cobraDesempleo == value) return;
                _cobraDesempleo = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public int numHijos
        {
            get { return _numHijos; }
            set { if (_numHijos == value) return;
                _numHijos = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public bool minusvalia
        {
            get { return _minusvalia; }
            set { if (_minusvalia == value) return;
                _minusvalia = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public bool cochePropio
        {
            get { return _cochePropio; }
            set { if (_cochePropio == value) return;
                _cochePropio = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        /// <summary>
        /// The equality guard compares collection references, so adding or removing items in the
        /// same collection raises nothing here and leaves unSavedChanges unchanged.
        /// </summary>
        public ObservableCollection<PermisoConduccion> permisos
        {
            get { return _permisos; }
            set { if (_permisos == value) return;
                _permisos = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string telefono
        {
            get { return _telefono; }
            set { if (_telefono == value) return;
                _telefono = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        /// <summary>
        /// isModelValid requires exactly nine digits, with no spaces or prefix.
        /// </summary>
        public string movil
        {
            get { return _movil; }
            set { if (_movil == value) return;
                _movil = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string email
        {
            get { return _email; }
            set { if (_email == value) return;
                _email = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string direccion
        {
            get { return _direccion; }
            set { if (_direccion == value) return;
                _direccion = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string CP
        {
            get { return _CP; }
            set { if (_CP == value) return;
                _CP = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string poblacion
        {
            get { return _poblacion; }
            set { if (_poblacion == value) return;
                _poblacion = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string nombreMunicipio
        {
            get { return _nombreMunicipio; }
            set { if (_nombreMunicipio == value) return;
                _nombreMunicipio = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string provincia
        {
            get { return _provincia; }
            set { if (_provincia == value) return;
                _provincia = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        /// <summary>
        /// djc and dmj are the pair checked by the first at-least-one rule in isModelValid.
        /// </summary>
        public bool djc
        {
            get { return _djc; }
            set { if (_djc == value) return;
                _djc = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public bool dmj
        {
            get { return _dmj; }
            set { if (_dmj == value) return;
                _dmj = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public bool des
        {
            get { return _des; }
            set { if (_des == value) return;
                _des = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public bool dfs
        {
            get { return _dfs; }
            set { if (_dfs == value) return;
                _dfs = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        /// <summary>
        /// dtm, dtt, dtn and dtp form the four-way group of which isModelValid requires one.
        /// </summary>
        public bool dtm
        {
            get { return _dtm; }
            set { if (_dtm == value) return;
                _dtm = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public bool dtt
        {
            get { return _dtt; }
            set { if (_dtt == value) return;
                _dtt = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public bool dtn
        {
            get { return _dtn; }
            set { if (_dtn == value) return;
                _dtn = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public bool dtp
        {
            get { return _dtp; }
            set { if (_dtp == value) return;
                _dtp = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        /// <summary>
        /// ddiassueltos, dverano and dnavidad are tracked like the others but no rule in
        /// isModelValid reads them.
        /// </summary>
        public bool ddiassueltos
        {
            get { return _ddiassueltos; }
            set { if (_ddiassueltos == value) return;
                _ddiassueltos = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public bool dverano
        {
            get { return _dverano; }
            set { if (_dverano == value) return;
                _dverano = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public bool dnavidad
        {
            get { return _dnavidad; }
            set { if (_dnavidad == value) return;
                _dnavidad = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string blog
        {
            get { return _blog; }
            set { if (_blog == value) return;
                _blog = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string linkedin
        {
            get { return _linkedin; }
            set { if (_linkedin == value) return;
                _linkedin = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public string web
        {
            get { return _web; }
            set { if (_web == value) return;
                _web = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        /// <summary>
        /// brutoAnual and brutoHora are whole numbers, so any fractional amount must be rounded
        /// before assignment.
        /// </summary>
        public int brutoAnual
        {
            get { return _brutoAnual; }
            set { if (_brutoAnual == value) return;
                _brutoAnual = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        public int brutoHora
        {
            get { return _brutoHora; }
            set { if (_brutoHora == value) return;
                _brutoHora = value;
                OnPropertyChanged();
                unSavedChanges = true;
            }
        }

        /// <summary>
        /// rpgd1, rpgd2, modelo145 and showPlanesAcogida keep the equality guard but raise no
        /// PropertyChanged and leave unSavedChanges untouched, so toggling them is not an unsaved
        /// edit.
        /// </summary>
        public bool rpgd1
        {
            get { return _rpgd1; }
            set { if (_rpgd1 == value) return;
                _rpgd1 = value;
            }
        }

        public bool rpgd2
        {
            get { return _rpgd2; }
            set { if (_rpgd2 == value) return;
                _rpgd2 = value;
            }
        }

        public bool modelo145
        {
            get { return _modelo145; }
            set { if (_modelo145 == value) return;
                _modelo145 = value;
            }
        }

        public bool showPlanesAcogida
        {
            get { return _showPlanesAcogida; }
            set { if (_showPlanesAcogida == value) return;
                _showPlanesAcogida = value;
            }
        }

        /// <summary>
        /// Plain flag with no guard or notification; nothing in this class sets it back to false,
        /// so a caller has to reset it to tell later edits apart.
        /// </summary>
        public bool unSavedChanges
        {
            get { return _unsavedchanges; }
            set { _unsavedchanges = value; }
        }

        /// <summary>
        /// Raises PropertyChanged when a different list is assigned but, unlike the data
        /// properties, does not set unSavedChanges.
        /// </summary>
        public List<string> listaErrores
        {
            get { return _listaErrores; }
            set { if (_listaErrores == value)
                    return;
                _listaErrores = value;
                OnPropertyChanged();
            }
        }
    }
}
