/*
 * Keeps the app's shared state in static fields: the signed-in user, personal data, the CV
 * sections, lookup lists, and offer, payroll and call data. Each Load method creates a new
 * RestService, awaits one call, stores the result in the matching field and returns 0, or -1 when
 * anything throws. Save and action methods pass the service's code through and map exceptions to a
 * fixed negative value. LoadUserAllData fills most fields in one request, and the single Load
 * methods refresh one field at a time. Fields are replaced rather than refilled, so code that kept
 * a reference to an earlier collection goes on seeing its old contents.
 */
using Melbenia.App.Model;
using Melbenia.App.Resources;
using Melbenia.App.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Melbenia.App.Services
{
    /// <summary>
    /// Static, so every caller shares one copy of each field for as long as the app runs.
    /// </summary>
    public static class Data
    {
        /// <summary>
        /// Lookup lists start as empty collections, so readers get an empty sequence rather than
        /// null before the first load. A load that throws before its assignment leaves the previous
        /// value in place.
        /// </summary>
        public static IEnumerable<string> nacionalidadesDisponibles = new List<string>();

        public static List<string> idiomasDisponibles = new List<string>();

        /// <summary>
        /// Driving licence types the user can pick from, replaced by LoadPermisos or
        /// LoadUserAllData.
        /// </summary>
        public static IEnumerable<Model.PermisoConduccion> permisosDisponibles = new List<Model.PermisoConduccion>();

        public static IEnumerable<Municipio> municipiosDisponibles = new List<Municipio>();

        public static IEnumerable<Provincia> provinciasDisponibles = new List<Provincia>();

        /// <summary>
        /// Option lists for training levels, language levels, exit reasons and agencies. Each is
        /// replaced whole by its Load method or by LoadUserAllData.
        /// </summary>
        public static List<string> NivelesFormacion = new List<string>();

        public static List<string> NivelesIdiomas = new List<string>();

        public static List<string> MotivosSalida = new List<string>();

        public static List<string> Etts = new List<string>();

        /// <summary>
        /// CV sections edited in the app. The matching Save methods send these collections as they
        /// stand, so edits must be made on the instance held here.
        /// </summary>
        public static ObservableCollection<Formacion> Formaciones = new ObservableCollection<Formacion>();

        public static ObservableCollection<Experiencia> Experiencia = new ObservableCollection<Experiencia>();

        /// <summary>
        /// Kept apart from Experiencia and filled by its own load. SaveExperiencia sends only
        /// Experiencia.
        /// </summary>
        public static ObservableCollection<Experiencia> ExperienciaMelbenia = new ObservableCollection<Experiencia>();

        public static ObservableCollection<Idioma> Idiomas = new ObservableCollection<Idioma>();

        public static ObservableCollection<Informatica> Informatica = new ObservableCollection<Informatica>();

        public static List<string> NivelesInformatica = new List<string>();

        public static List<string> Aplicaciones = new List<string>();

        public static List<string> ListaAnosFin = new List<string>();

        /// <summary>
        /// Offers the user can browse. Replaced by LoadOfertasDisponibles or LoadUserAllData.
        /// </summary>
        public static ObservableCollection<Oferta> ofertasDisponibles = new ObservableCollection<Oferta>();

        /// <summary>
        /// Screening questions and filters for one offer, replaced each time they are loaded for a
        /// given offer code.
        /// </summary>
        public static ObservableCollection<KillerQuestion> killerQuestionsDisponibles = new ObservableCollection<KillerQuestion>();

        public static ObservableCollection<Filtro> filtrosDisponibles = new ObservableCollection<Filtro>();

        /// <summary>
        /// Ids of offers the user has applied to. Unlike most fields it is appended to, never
        /// replaced.
        /// </summary>
        public static ObservableCollection<int> ofertasInscritas = new ObservableCollection<int>();

        public static ObservableCollection<OfertaInscrita> ofertasInscritasObject = new ObservableCollection<OfertaInscrita>();

        public static ObservableCollection<Contrato> contratosDisponibles = new ObservableCollection<Contrato>();

        /// <summary>
        /// Fixed office names held in code rather than loaded from the service.
        /// </summary>
        public static List<string> delegacionesCatalunya = new List<string>() { "SABADELL", "SANT BOI", "GRANOLLERS", "MARTORELL", "TARRAGONA" };

        public static List<string> delegacionesEuskadi = new List<string>() { "DONOSTI", "BILBAO" };

        public static ObservableCollection<Nomina> nominasDisponibles = new ObservableCollection<Nomina>();

        public static ObservableCollection<Irpf> irpfDisponibles = new ObservableCollection<Irpf>();

        public static ObservableCollection<Mutua> mutuasDisponibles = new ObservableCollection<Mutua>();

        public static ObservableCollection<CursoPrl> cursosPrlDisponibles = new ObservableCollection<CursoPrl>();

        /// <summary>
        /// Month names in order, so index 0 is January and a 1-based month m sits at m - 1.
        /// </summary>
        public static List<string> mesesDelAno = new List<string>() { "enero", "febrero", "marzo", "abril", "mayo", "junio", "julio", "agosto", "septiembre", "octubre", "noviembre", "diciembre" };
        public static bool isCheckedModelo145 = false;

        public static ObservableCollection<AcreditacionProfesional> acreditacionesProfesionales = new ObservableCollection<AcreditacionProfesional>();

        /// <summary>
        /// Null until LoadDatosPersonales or LoadUserAllData sets it. SaveDatosPersonales and
        /// LoadFirmarModelo145 read it, so one of those loads must run first.
        /// </summary>
        public static DatoPersonal datosPersonales;

        /// <summary>
        /// Set by SetLoginMode or LoadUserAllData.
        /// </summary>
        public static Usuario usuario;

        /// <summary>
        /// Given a fresh RestService at the start of each method that uses it, so no state carries
        /// over between requests through this field.
        /// </summary>
        private static RestService servicioWeb;

        public static ObservableCollection<Llamamiento> Llamamientos = new ObservableCollection<Llamamiento>();

        /// <summary>
        /// Last availability value returned by GetDisponibilidad or PostDisponibilidad.
        /// </summary>
        public static int disponible;

        /// <summary>
        /// Full offer objects for the offers applied to, kept apart from the id list and from the
        /// OfertaInscrita list.
        /// </summary>
        public static ObservableCollection<Oferta> ofertasInscritasList = new ObservableCollection<Oferta>();

        /// <summary>
        /// Starts a new Usuario, dropping any previous one, and records whether this session is a
        /// new registration.
        /// </summary>
        public static void SetLoginMode(bool value)
        {
            usuario = new Usuario();
            usuario.nuevoRegistro = value;
        }

        /// <summary>
        /// Maps the service's true to 0; false and any exception both give -1.
        /// </summary>
        public static async Task<int> CheckHealth()
        {
            try
            {
                var servicio = new RestService();
                return await servicio.CheckHealth() ? 0 : -1;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the service's code unchanged. Only an exception is turned into -1, so a caller
        /// cannot tell it apart from a -1 sent by the service.
        /// </summary>
        public static async Task<int> AreCredentialsCorrect(Usuario user)
        {
            try
            {
                var servicio = new RestService();
                return await servicio.CheckLoginData(user);
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> AreRpgdCorrect(string sede, string codcv)
        {
            try
            {
                var servicio = new RestService();
                return await servicio.CheckRpgd(sede, codcv);
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> ForgotPassword(Usuario user)
        {
            try
            {
                var servicio = new RestService();
                return await servicio.ForgotPassword(user);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the user the service sends back, or null when the call throws.
        /// </summary>
        public static async Task<Usuario> TryRegister(Usuario user)
        {
            try
            {
                var servicio = new RestService();
                return await servicio.Register(user);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Rebuilds the list from localized resources on every call, so the texts follow the
        /// current culture. The order is basic, advanced, user.
        /// </summary>
        public static void setNivelesInformatica()
        {
            NivelesInformatica = new List<string>();
            NivelesInformatica.Add(AppResources.txtNivelBasico);
            NivelesInformatica.Add(AppResources.txtNivelAvanzado);
            NivelesInformatica.Add(AppResources.txtNivelUsuario);
        }

        /// <summary>
        /// Succeeds only when the service returns a non-null object; null gives -1, and so does an
        /// exception.
        /// </summary>
        public static async Task<int> LoadDatosPersonales(string id, string sede)
        {
            try
            {
                servicioWeb = new RestService();
                datosPersonales = new DatoPersonal();
                datosPersonales = await servicioWeb.LoadDatosPersonales(id, sede);

                if (datosPersonales == null)
                {
                    return -1;
                }
                // Freshly loaded data counts as unchanged, so the object's unsaved-changes flag is
                // cleared here.
                datosPersonales.unSavedChanges = false;
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Sends the shared datosPersonales, which must already have been loaded.
        /// </summary>
        public static async Task<int> SaveDatosPersonales(string sede)
        {
            try
            {
                servicioWeb = new RestService();
                return await servicioWeb.SaveDatosPersonales(datosPersonales, sede);
            }
            catch
            {
                return -1;
            }

        }

        /// <summary>
        /// Sends the whole Formaciones collection for the given office and CV code and returns the
        /// service's code. Idiomas, Informatica and Experiencia follow the same pattern below.
        /// </summary>
        public static async Task<int> SaveFormaciones(string sede, string codcv)
        {
            try
            {
                servicioWeb = new RestService();
                return await servicioWeb.SaveFormaciones(Formaciones, sede, codcv);
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> SaveIdiomas(string sede, string codcv)
        {
            try
            {
                servicioWeb = new RestService();
                return await servicioWeb.SaveIdiomas(Idiomas, sede, codcv);
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> SaveInformatica(string sede, string codcv)
        {
            try
            {
                servicioWeb = new RestService();
                return await servicioWeb.SaveInformatica(Informatica, sede, codcv);
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> SaveExperiencia(string sede, string codcv)
        {
            try
            {
                servicioWeb = new RestService();
                return await servicioWeb.SaveExperiencia(Experiencia, sede, codcv);
            }
            catch
            {
                return -1;
            }
        }
        
        /// <summary>
        /// Here the RestService is created outside the try, so an exception from its constructor is
        /// not turned into -1 and surfaces as a faulted task.
        /// </summary>
        public static async Task<int> LoadFormacion(string sede, string codcv)
        {
            servicioWeb = new RestService();
            try
            {
                // Replaces the collection instance, so anything bound to the previous Formaciones
                // keeps the old list.
                Formaciones = await servicioWeb.LoadFormacion(sede, codcv);
                return 0; 
            }
            catch
            {
                return -1;
            }
        }
        public static async Task<int> LoadExperiencia(string sede, string codcv)
        {
            servicioWeb = new RestService();
            try
            {
                Experiencia = await servicioWeb.LoadExperiencia(sede, codcv);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Loads the second experience list into ExperienciaMelbenia; the general Experiencia list
        /// is left untouched.
        /// </summary>
        public static async Task<int> LoadExperienciaMelbenia(string sede, string codcv)
        {
            servicioWeb = new RestService();
            try
            {
                ExperienciaMelbenia = await servicioWeb.LoadExperienciaMelbenia(sede, codcv);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> LoadIdiomas(string sede, string codcv)
        {
            servicioWeb = new RestService();
            try
            {
                Idiomas = await servicioWeb.LoadIdiomas(sede, codcv);
                return 0;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Lists that do not depend on an office, such as exit reasons and applications, are loaded
        /// without a sede.
        /// </summary>
        public static async Task<int> LoadMotivosSalida()
        {
            servicioWeb = new RestService();
            try
            {
                MotivosSalida = await servicioWeb.LoadMotivosSalida();
                return 0;
            }
            catch
            {
                return -1;
            }
        }
        public static async Task<int> LoadEtts(string sede)
        {
            servicioWeb = new RestService();
            try
            {
                Etts = await servicioWeb.LoadEtts(sede);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> LoadInformatica(string sede, string codcv)
        {
            servicioWeb = new RestService();
            try
            {
                Informatica = await servicioWeb.LoadInformatica(sede, codcv);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> LoadNivelesFormacion(string sede)
        {
            servicioWeb = new RestService();
            try
            {
                NivelesFormacion = await servicioWeb.LoadNivelesFormacion(sede);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> LoadNivelesIdiomas(string sede)
        {
            servicioWeb = new RestService();
            try
            {
                NivelesIdiomas = await servicioWeb.LoadNivelesIdiomas(sede);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> LoadAplicaciones()
        {
            servicioWeb = new RestService();
            try
            {
                Aplicaciones = await servicioWeb.LoadAplicaciones();
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Nationalities, licences, municipalities, provinces and available languages load the same
        /// way. Each one overwrites the list LoadUserAllData may already have set.
        /// </summary>
        public static async Task<int> LoadNacionalidades()
        {
            servicioWeb = new RestService();
            try
            {
                nacionalidadesDisponibles = await servicioWeb.LoadNacionalidades();
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> LoadPermisos()
        {
            servicioWeb = new RestService();
            try
            {
                permisosDisponibles = await servicioWeb.LoadPermisosDisponibles();
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> LoadMunicipios()
        {
            servicioWeb = new RestService();
            try
            {
                municipiosDisponibles = await servicioWeb.LoadMunicipios();
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> LoadProvincias()
        {
            servicioWeb = new RestService();
            try
            {
                provinciasDisponibles = await servicioWeb.LoadProvincias();
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> LoadIdiomasDisponibles()
        {
            servicioWeb = new RestService();
            try
            {
                idiomasDisponibles = await servicioWeb.LoadIdiomasDisponibles();
                return 0;

            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Rebuilds the end-year choices from the device clock on every call.
        /// </summary>
        public static void setListaAnosFin()
        {
            ListaAnosFin = new List<string>();
            int anoActual = DateTime.Now.Year;

            for (int i = 0; i < 50; i++)
            {
                // With current year Y the list reads Y, Y-1 and so on down to Y-49, newest first,
                // 50 entries in all.
                ListaAnosFin.Add((anoActual - i).ToString());
            }
        }

        public static async Task<int> LoadOfertasDisponibles()
        {
            servicioWeb = new RestService();
            try
            {
                ofertasDisponibles = await servicioWeb.LoadOfertasDisponibles();
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Loads the screening questions for one offer from the named database, replacing those of
        /// any offer loaded before.
        /// </summary>
        public static async Task<int> LoadKillerQuestionsDisponibles(string dataBase, string codoferta)
        {
            servicioWeb = new RestService();
            try
            {
                killerQuestionsDisponibles = await servicioWeb.LoadKillerQuestionsDisponibles(dataBase, codoferta);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> LoadFiltrosDisponibles(string sede, string codoferta)
        {
            servicioWeb = new RestService();
            try
            {
                filtrosDisponibles = await servicioWeb.LoadFiltrosDisponibles(sede, codoferta);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the service's Result. A null dato gives code -1 without a request, and an
        /// exception gives code -2, each with a fixed message.
        /// </summary>
        public static async Task<Result> SaveOfertaCv(OfertaCv dato, string sede)
        {
            Result result = new Result();
            try
            {
                if (dato != null)
                {
                    servicioWeb = new RestService();
                    return await servicioWeb.SaveOfertaCv(dato, sede);
                }
                else
                {
                    result.code = -1;
                    result.message = "Dato es nulo SaveOfertaCv";
                    return result;
                }
            }
            catch
            {
                result.code = -2;
                result.message = "Error Try Data.SaveOfertaCv";
                return result;
            }
        }

        /// <summary>
        /// Adds ids to the existing collection without clearing it, so entries from earlier calls
        /// stay. A failure partway through keeps the ids already added.
        /// </summary>
        public static async Task<int> LoadOfertasInscritas(string sede, string codcv)
        {
            servicioWeb = new RestService();
            try
            {
                foreach (int i in await servicioWeb.LoadOfertasInscritas(sede, codcv))
                {
                    ofertasInscritas.Add(i);
                }
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Appends to ofertasInscritasObject in the same cumulative way as LoadOfertasInscritas.
        /// </summary>
        public static async Task<int> LoadOfertasInscritasObject(string sede, string codcv)
        {
            servicioWeb = new RestService();
            try
            {
                foreach (OfertaInscrita i in await servicioWeb.LoadOfertasInscritasObject(sede, codcv))
                {
                    // Each entry is tagged with the office name found for the sede it was loaded
                    // from.
                    i.delegacion = DelegacionesBaseDatos.GetDelegacionByBaseDatos(sede);
                    ofertasInscritasObject.Add(i);
                }
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// An empty list gives code -1 without a request. A null list throws on Count and comes
        /// back as code -2.
        /// </summary>
        public static async Task<Result> SaveKQRespuestas(List<KQRespuesta> lista, string dataBase, string codcv)
        {
            Result result = new Result();
            try
            {
                if (lista.Count > 0)
                {
                    servicioWeb = new RestService();
                    return await servicioWeb.SaveKQRespuestas(lista, dataBase, codcv);
                }
                else
                {
                    result.code = -1;
                    result.message = "No hay KQRespuestas para enviar";
                    return result;
                }
            }
            catch
            {
                result.code = -2;
                result.message = "Error Try Data.SaveKQRespuestas";
                return result;
            }
        }

        /// <summary>
        /// Contracts, payslips and tax records for one CV replace their fields the same way as the
        /// other loads.
        /// </summary>
        public static async Task<int> LoadContratosDisponibles(string sede, string codcv)
        {
            servicioWeb = new RestService();
            try
            {
                contratosDisponibles = await servicioWeb.LoadContratosDisponibles(sede, codcv);
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public static async Task<int> LoadNominasDisponibles(string sede, string codcv)
        {
            servicioWeb = new RestService();
            try
            {
                nominasDisponibles = await servicioWeb.LoadNominasDisponibles(sede, codcv);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> LoadIrpfDisponibles(string sede, string codcv)
        {
            servicioWeb = new RestService();
            try
            {
                irpfDisponibles = await servicioWeb.LoadIrpfDisponibles(sede, codcv);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Synchronous, unlike the other loads: it takes the list straight from the service's
        /// LoadMutuasDisponiblesLocal.
        /// </summary>
        public static int LoadMutuasDisponibles()
        {
            servicioWeb = new RestService();
            try
            {
                mutuasDisponibles = servicioWeb.LoadMutuasDisponiblesLocal();
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Clears modelo145 first, then sets it only when the service returns a positive value. Any
        /// result of 0 or below leaves the flag false and is passed back as is. If datosPersonales
        /// has not been loaded, the access throws and the method returns -1.
        /// </summary>
        public static async Task<int> LoadFirmarModelo145(string dni)
        {
            servicioWeb = new RestService();
            try
            {
                datosPersonales.modelo145 = false;
                var result = await servicioWeb.LoadFirmarModelo145(dni);
                if (result > 0)
                    datosPersonales.modelo145 = true;
                return result;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns the number of courses on success, so 0 means an empty list. -2 means the service
        /// returned null, and -1 means an exception.
        /// </summary>
        public static async Task<int> LoadCursosPrlDisponibles(string email, int codcv, string sede)
        {
            servicioWeb = new RestService();
            try
            {
                cursosPrlDisponibles = await servicioWeb.LoadCursosPrlDisponibles(email, codcv, sede);
                return cursosPrlDisponibles != null ? cursosPrlDisponibles.Count : -2;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Loads everything for the user in one request and copies each part into the matching
        /// field above.
        /// </summary>
        public static async Task<int> LoadUserAllData(Usuario usuario)
        {
            try
            {
                servicioWeb = new RestService();
                UserAllData userAllData = await servicioWeb.LoadUserAllData(usuario);
                // Qualified with the class name because the parameter of the same name hides the
                // static field.
                Data.usuario = usuario;
                datosPersonales = userAllData.datoPersonal;
                Formaciones = userAllData.listFormacion;
                Idiomas = userAllData.listIdioma;
                Informatica = userAllData.listInformatica;
                Experiencia = userAllData.listExperiencia;
                ExperienciaMelbenia = userAllData.listExperienciaMelbenia;
                nacionalidadesDisponibles = userAllData.listNacionalidades;
                permisosDisponibles = userAllData.listPermisoConduccion;
                municipiosDisponibles = userAllData.listMunicipios;
                provinciasDisponibles = userAllData.listProvincias;
                idiomasDisponibles = userAllData.listIdiomasDisponibles;
                NivelesFormacion = userAllData.listNivelesFormacion;
                NivelesIdiomas = userAllData.listNivelesIdioma;
                Aplicaciones = userAllData.listAplicaciones;
                Etts = userAllData.listEtts;
                MotivosSalida = userAllData.listMotivosSalida;
                ofertasDisponibles = userAllData.listOfertasDisponibles;
                nominasDisponibles = userAllData.listNominasDisponibles;
                irpfDisponibles = userAllData.listIrpfDisponibles;
                contratosDisponibles = userAllData.listContratosDisponibles;
                mutuasDisponibles = userAllData.listMutuasDisponibles;
                // The null check comes after all the assignments, so the fields are overwritten
                // even when -301 is returned. If userAllData itself is null, reading it throws and
                // the method returns -1.
                if (datosPersonales == null)
                    return -301;
                else
                    return userAllData.result;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Uploads and account removal report an exception as -4, a value separate from the -1 the
        /// loads use.
        /// </summary>
        public static async Task<int> UploadFileCarretillero(MultipartFormDataContent content, string sede, string idcv)
        {
            servicioWeb = new RestService();
            try
            {
                return await servicioWeb.UploadFileCarretillero(content, sede, idcv);
            }
            catch (Exception)
            {
                return -4;
            }
        }

        public static async Task<int> UploadFileAcreditacionProfesional(MultipartFormDataContent content, string sede, string idcv, AcreditacionProfesionalDTO newAcreditacionProfesional)
        {
            servicioWeb = new RestService();
            try
            {
                return await servicioWeb.UploadFileAcreditacionProfesional(content, sede, idcv, newAcreditacionProfesional);
            }
            catch (Exception)
            {
                return -4;
            }
        }

        /// <summary>
        /// Replaces acreditacionesProfesionales with the list from the service for this office and
        /// CV.
        /// </summary>
        public static async Task<int> CheckAcreditacionesProfesionales(string sede, string idcv)
        {
            servicioWeb = new RestService();
            try
            {
                acreditacionesProfesionales = await servicioWeb.CheckAcreditacionesProfesionales(sede, idcv);
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public static async Task<int> EliminarCuenta(BajaUsuario bajaUsuario, string idcv)
        {
            servicioWeb = new RestService();
            try
            {
                return await servicioWeb.EliminarCuenta(bajaUsuario, idcv);
            }
            catch (Exception)
            {
                return -4;
            }
        }

        /// <summary>
        /// Returns the service's code, or -101 when the call throws.
        /// </summary>
        public static async Task<int> ShowLlamamiento(string sede, int codcv)
        {
            servicioWeb = new RestService();
            try
            {
                return await servicioWeb.ShowLlamamiento(sede, codcv);
            }
            catch
            {
                return -101;
            }
        }

        /// <summary>
        /// Replaces Llamamientos with the calls loaded for this office and CV.
        /// </summary>
        public static async Task<int> LoadLlamamiento(string sede, int codcv)
        {
            servicioWeb = new RestService();
            try
            {
                Llamamientos = await servicioWeb.LoadLlamamiento(sede, codcv);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        public static async Task<int> PostLlamamientoAceptacion(LlamamientoAceptacion llamamientoAceptacion)
        {
            servicioWeb = new RestService();
            try
            {
                return await servicioWeb.PostLlamamientoAceptacion(llamamientoAceptacion);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Stores and returns the service's value. On an exception it returns -1 and leaves
        /// disponible unchanged.
        /// </summary>
        public static async Task<int> GetDisponibilidad(string sede, string codcv)
        {
            servicioWeb = new RestService();
            try
            {
                disponible = await servicioWeb.GetDisponibilidad(sede, codcv);
                return disponible;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Stores whatever the service returns in disponible, but reports 0 to the caller whatever
        /// that value is.
        /// </summary>
        public static async Task<int> PostDisponibilidad(Disponibilidad disponibilidad)
        {
            servicioWeb = new RestService();
            try
            {
                disponible = await servicioWeb.PostDisponibilidad(disponibilidad);
                return 0;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Replaces ofertasInscritasList with full offer objects. It does not touch the id and
        /// OfertaInscrita collections filled by the cumulative loads above.
        /// </summary>
        public static async Task<int> LoadOfertasInscritasList(string sede, string codcv)
        {
            servicioWeb = new RestService();
            try
            {
                ofertasInscritasList = await servicioWeb.LoadOfertasInscritasList(sede, codcv);
                return 0;
            }
            catch
            {
                return -1;
            }
        }
    }
}
