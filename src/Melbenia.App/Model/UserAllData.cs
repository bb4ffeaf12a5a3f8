/*
 * Gathers a Usuario, a DatoPersonal, many item collections, several string and lookup lists, two
 * flags and an int result into one object, each as a plain get/set property over a private field.
 * None of its own setters raise change notifications, so a bound view sees changes made inside the
 * ObservableCollection members but not the replacement of any property. Every reference property
 * stays null until assigned, and the bool and int members start at false and 0.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Melbenia.App.Model
{
    public class UserAllData
    {
        // usuario----------------------------
        private int _result;
        /// <summary>
        /// Plain int with no range check; Usuario carries a separate result of its own.
        /// </summary>
        public int result { get { return _result; } set { _result = value; } }

        private Usuario _usuario;
        /// <summary>
        /// Changes made through Usuario's own setters still reach that object's PropertyChanged
        /// listeners, while swapping this reference notifies no one.
        /// </summary>
        public Usuario usuario { get { return _usuario; } set { _usuario = value; } }

        // datos personales---------------------------
        private DatoPersonal _datoPersonal;
        public DatoPersonal datoPersonal { get { return _datoPersonal; } set { _datoPersonal = value; } }

        // formacion--------------------------------
        private ObservableCollection<Formacion> _listFormacion;
        /// <summary>
        /// ObservableCollection raises CollectionChanged on Add, Remove and Clear, so bound views
        /// refresh on item edits, but assigning a new collection through this setter raises
        /// nothing.
        /// </summary>
        public ObservableCollection<Formacion> listFormacion { get { return _listFormacion; } set { _listFormacion = value; } }

        // idioma----------------------------------
        private ObservableCollection<Idioma> _listIdioma;
        public ObservableCollection<Idioma> listIdioma { get { return _listIdioma; } set { _listIdioma = value; } }

        // informatica------------------------------
        private ObservableCollection<Informatica> _listInformatica;
        public ObservableCollection<Informatica> listInformatica { get { return _listInformatica; } set { _listInformatica = value; } }

        // experiencia---------------------------------
        private ObservableCollection<Experiencia> _listExperiencia;
        public ObservableCollection<Experiencia> listExperiencia { get { return _listExperiencia; } set { _listExperiencia = value; } }

        // experiencia melbenia---------------------------------
        private ObservableCollection<Experiencia> _listExperienciaMelbenia;
        /// <summary>
        /// Shares the Experiencia type with listExperiencia, so the two sets are told apart only by
        /// which property holds them.
        /// </summary>
        public ObservableCollection<Experiencia> listExperienciaMelbenia { get { return _listExperienciaMelbenia; } set { _listExperienciaMelbenia = value; } }

        // nacionalidades--------------------------------
        private List<String> _listNacionalidades;
        /// <summary>
        /// Plain List members like this one raise no change events at all, so items added after
        /// binding are not shown by a bound view until the list is reassigned and the view rebinds.
        /// </summary>
        public List<String> listNacionalidades { get { return _listNacionalidades; } set { _listNacionalidades = value; } }

        // permiso de conduccion---------------------------------
        private List<PermisoConduccion> _listPermisoConduccion;
        public List<PermisoConduccion> listPermisoConduccion { get { return _listPermisoConduccion; } set { _listPermisoConduccion = value; } }

        // municipios------------------------
        private List<Municipio> _listMunicipios;
        public List<Municipio> listMunicipios { get { return _listMunicipios; } set { _listMunicipios = value; } }

        // Provincias--------------------
        private List<Provincia> _listProvincias;
        public List<Provincia> listProvincias { get { return _listProvincias; } set { _listProvincias = value; } }

        // Idiomas Disponibles-----------------------
        private List<string> _listIdiomasDisponibles;
        /// <summary>
        /// The string lists from here through listMotivosSalida carry bare text with no
        /// identifiers, so an entry is known only by its text.
        /// </summary>
        public List<string> listIdiomasDisponibles { get { return _listIdiomasDisponibles; } set { _listIdiomasDisponibles = value; } }

        // Niveles formacion-----------------------
        private List<string> _listNivelesFormacion;
        public List<string> listNivelesFormacion { get { return _listNivelesFormacion; } set { _listNivelesFormacion = value; } }

        // Niveles Idioma--------------------------
        private List<string> _listNivelesIdioma;
        public List<string> listNivelesIdioma { get { return _listNivelesIdioma; } set { _listNivelesIdioma = value; } }

        // Aplicaciones------------------
        private List<string> _listAplicaciones;
        public List<string> listAplicaciones { get { return _listAplicaciones; } set { _listAplicaciones = value; } }

        // Ett--------------------------------
        private List<string> _listEtts;
        public List<string> listEtts { get { return _listEtts; } set { _listEtts = value; } }

        // Motivo de Salida--------------------------------
        private List<string> _listMotivosSalida;
        public List<string> listMotivosSalida { get { return _listMotivosSalida; } set { _listMotivosSalida = value; } }

        // Ofertas------------------------------------
        private ObservableCollection<Oferta> _listOfertasDisponibles;
        /// <summary>
        /// Ofertas, nominas, IRPF, contratos and mutuas use ObservableCollection, unlike the lookup
        /// lists above, so their item changes can be observed.
        /// </summary>
        public ObservableCollection<Oferta> listOfertasDisponibles { get { return _listOfertasDisponibles; } set { _listOfertasDisponibles = value; } }

        // Nomina-------------------------------------
        private ObservableCollection<Nomina> _listNominasDisponibles;
        public ObservableCollection<Nomina> listNominasDisponibles { get { return _listNominasDisponibles; } set { _listNominasDisponibles = value; } }

        // Irpf-------------------------------------
        private ObservableCollection<Irpf> _listIrpfDisponibles;
        public ObservableCollection<Irpf> listIrpfDisponibles { get { return _listIrpfDisponibles; } set { _listIrpfDisponibles = value; } }

        // Contratos-------------------------------------
        private ObservableCollection<Contrato> _listContratosDisponibles;
        public ObservableCollection<Contrato> listContratosDisponibles { get { return _listContratosDisponibles; } set { _listContratosDisponibles = value; } }

        // Ofertas RPGD-------------------------------------
        private bool _rpgd;
        /// <summary>
        /// Both flags stay false until set, so anything reading them before assignment sees the off
        /// state.
        /// </summary>
        public bool rpgd { get { return _rpgd; } set { _rpgd = value; } }

        // Planes de acogida-------------------------------------
        private bool _showPlanesAcogida;
        public bool showPlanesAcogida { get { return _showPlanesAcogida; } set { _showPlanesAcogida = value; } }

        // Mutuas------------------------------------
        private ObservableCollection<Mutua> _listMutuasDisponibles;
        public ObservableCollection<Mutua> listMutuasDisponibles { get { return _listMutuasDisponibles; } set { _listMutuasDisponibles = value; } }
    }
}
