/*
 * Wraps a JSON-over-HTTP API in async methods, one per endpoint, covering personal data, training,
 * languages, IT skills, experience, job offers, contracts, payslips, account actions and several
 * reference lists. Each instance builds urlBase once from the fixed host and port, and UrlServidor
 * can redirect it through the MELBENIA_SERVER environment variable. The constructor gives the
 * shared HttpClient a 20 s timeout, a JSON Accept header and a Basic Authorization header. The
 * network methods append a path and route values such as sede and codcv to urlBase, send a GET or
 * a POST, and map the reply onto a model, an integer or a Result. Failures come back as empty
 * collections, null or sentinel integers that differ from method to method, and some methods let
 * exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.ObjectModel;
using Melbenia.App.Model;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.IO;
using Xamarin.Forms.Internals;
using System.Reflection;

namespace Melbenia.App.Services
{
    /// <summary>
    /// Holds one HttpClient per instance, and every request method uses it, so the timeout and the
    /// default headers set in the constructor apply to all calls made through the same RestService.
    /// </summary>
    public class RestService
    {
        // server intranet
        private const string _urlApiServer = "https://intranet.example";

        /// <summary>
        /// Joined to the host with a colon and followed by "/api/" when urlBase is built, so the
        /// default base is the host, then ":8888", then "/api/".
        /// </summary>
        private const Int32 _portApiServer = 8888;

        /// <summary>
        /// apiUser and apiPwd are joined as "user:password", encoded as ASCII bytes and then
        /// Base64, and the result is sent as the HTTP Basic Authorization header on every request.
        /// </summary>
        private const string apiUser = "API_USER";
        private const string apiPwd = "API_PASSWORD";

        /// <summary>
        /// Path segments appended directly after urlBase. Most end with "/" so that route values
        /// such as sede and codcv can follow. urlRpgd and urlUserAllData have no trailing slash
        /// because they are posted to with nothing appended.
        /// </summary>
        private const string urlDatosPersonales = "datospersonales/";    
        private const string urlNacionalidades = "paises/";
        private const string ulrPermisosConduccion = "permisosconduccion/";
        private const string urlMunicipios = "municipios/";
        private const string ulrProvincias = "provincias/";
        private const string urlLogin = "login/";
        private const string urlRegister = "register/";
        private const string urlForgotPassword = "forgotpassword/";
        private const string urlFormacion = "formacion/";
        /// <summary>
        /// Has the same value as urlNivelesIdiomas. LoadNivelesFormacion and LoadNivelesIdiomas
        /// write their full paths inline ("formacion/niveles/" and "idiomas/niveles/"), which match
        /// urlFormacion or urlIdiomas followed by this segment.
        /// </summary>
        private const string urlNivelesFormacion = "niveles/";
        private const string urlIdiomas = "idiomas/";
        private const string urlNivelesIdiomas = "niveles/";
        private const string urlInformatica = "informatica/";
        private const string urlAplicaciones = "aplicaciones/";
        private const string urlExperiencia = "experiencia/";
        private const string urlEtts = "etts/";
        private const string urlMotivos = "motivos/";
        private const string urlOfertas = "ofertas/";
        private const string urlContratos = "contratos/";
        /// <summary>
        /// Nests under the same "experiencia/" segment as urlExperiencia. LoadExperienciaMelbenia
        /// uses it, so both experience loaders return the same Experiencia model from different
        /// paths.
        /// </summary>
        private const string urlExperienciaMelbenia = "experiencia/melbenia/";
        private const string urlUpdateConfiguracion = "configuracion/";
        private const string urlGetCodcvBySede = "codcv/";
        private const string urlRpgd = "rpgd";
        private const string urlNominas = "nominas/";
        private const string urlPlanesAcogida = "planesacogida/";
        private const string urlUserAllData = "useralldata";
        private const string urlIrpf = "irpf/";
        private const string urlMutuas = "mutuas/";
        private const string urlModelo145 = "modelo145/";
        private const string urlCursosPrl = "cursosprl/";
        private const string urlCarretillero = "carretillero/";
        private const string urlAcreditacionProfesional = "acreditacionprofesional/";
        private const string urlEliminarCuenta = "eliminarcuenta/";
        private const string urlLlamamiento = "llamamiento/";
        private const string urlDisponibilidad = "disponibilidad/";
        /// <summary>
        /// Shares the "ofertas/" prefix with urlOfertas. LoadOfertasInscritasList appends sede and
        /// codcv to it and reads full Oferta objects, while LoadOfertasInscritas reads only
        /// integers.
        /// </summary>
        private const string urlOfertasInscritasList = "ofertas/inscritasList/";

        /// <summary>
        /// The path that CheckHealth requests. Only the status code of the reply is used.
        /// </summary>
        private const string urlHealth = "alive/isAlive/";

        /// <summary>
        /// Static, so it can be read without an instance and from the instance initializer of
        /// urlBase.
        /// </summary>
        public static string urlApiServer
        {
            get { return _urlApiServer; }
        }

        public static Int32 portApiServer
        {
            get { return _portApiServer; }
        }

        /// <summary>
        /// Default request timeout of 20 000 ms, which is 20 s. The constructor applies it to
        /// client. Field initializers run before the constructor body, so client and urlBase
        /// already exist when the constructor reads them.
        /// </summary>
        private const int _timeoutMilliseconds = 20000;

        /// <summary>
        /// Created together with the instance and shared by every request method. Changing its
        /// headers or timeout affects every later call made through this RestService.
        /// </summary>
        private readonly HttpClient client = new HttpClient();
        private string urlBase = UrlServidor(urlApiServer + ":" + portApiServer + "/api/");


        /// <summary>
        /// Con la variable de entorno MELBENIA_SERVER (p. ej. http://127.0.0.1:8888) las direcciones de la intranet apuntan a ese servidor
        /// </summary>
        public static string UrlServidor(string url)
        {
            // Read on every call, so each new RestService picks up the value the variable has at
            // construction time. A null or empty value leaves the URL unchanged.
            string servidor = Environment.GetEnvironmentVariable("MELBENIA_SERVER");
            if (string.IsNullOrEmpty(servidor))
                return url;

            int inicioRuta = url.IndexOf('/', url.IndexOf("://") + 3);
            return servidor.TrimEnd('/') + (inicioRuta < 0 ? "/" : url.Substring(inicioRuta));
        }

        public RestService()
        {
            // HttpClient accepts changes to Timeout and BaseAddress only before its first request,
            // so both are set here before any method can send one.
            client.Timeout = TimeSpan.FromMilliseconds(_timeoutMilliseconds);
            // Each method passes a complete absolute URL built from urlBase. An absolute request
            // URI is used as given, so BaseAddress does not take part in resolving these paths.
            client.BaseAddress = new Uri(urlBase);

            // Clearing before adding leaves application/json as the only Accept value.
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // The Base64 text of "apiUser:apiPwd" is computed once and sent as the Basic
            // credentials on every request through client.
            string authInfo = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(string.Format("{0}:{1}", apiUser, apiPwd)));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authInfo);
        }

        /// <summary>
        /// Builds a separate HttpClient with the same base address, JSON Accept header and Basic
        /// credentials as client. It does not set Timeout, so that client keeps the HttpClient
        /// default of 100 s. Each call returns a new client, and the caller owns it.
        /// </summary>
        private HttpClient getClient()
        {
            HttpClient lclient = new HttpClient();
            lclient.BaseAddress = new Uri(urlBase);

            lclient.DefaultRequestHeaders.Accept.Clear();
            lclient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            string authInfo = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(string.Format("{0}:{1}", apiUser, apiPwd)));
            lclient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authInfo);
            return lclient;
        }
        /// <summary>
        /// Returns true only for a 2xx status. ResponseHeadersRead lets the await finish as soon as
        /// the headers arrive, without reading the body. There is no try block, so a refused
        /// connection or a timeout throws instead of returning false.
        /// </summary>
        public async Task<bool> CheckHealth()
        {
            var url = urlBase + urlHealth;
            return (await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead)).IsSuccessStatusCode;
        }

        /// <summary>
        /// Issues a GET to datospersonales/{sede}/{id}, for example sede "A" and id "7" give
        /// urlBase + "datospersonales/A/7". A non-2xx status returns an empty DatoPersonal, and
        /// network exceptions propagate to the caller.
        /// </summary>
        public async Task<DatoPersonal> LoadDatosPersonales(string id, string sede)
        {
            DatoPersonal listaDatosPersonales = new DatoPersonal();
            string url = urlBase + urlDatosPersonales + sede + "/" + id;

            HttpResponseMessage response = await client.GetAsync(url,HttpCompletionOption.ResponseHeadersRead);
            if (response.IsSuccessStatusCode)
            {
                // JsonConvert returns null when the body is the JSON literal null, so a success
                // reply can still give the caller null.
                listaDatosPersonales = JsonConvert.DeserializeObject<DatoPersonal>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                listaDatosPersonales = new DatoPersonal();
            }
            return listaDatosPersonales;
        }

        /// <summary>
        /// Posts the DatoPersonal as compact JSON to datospersonales/{sede}/ and returns the
        /// integer the server replies with. Both a non-2xx status and any exception during the
        /// request or parsing give -1, so callers cannot tell these two cases apart.
        /// </summary>
        public async Task<int> SaveDatosPersonales(DatoPersonal dato, string sede)
        {
            string url = urlBase + urlDatosPersonales + sede + "/";

            // Serialization happens before the try block, so an exception while serializing dato
            // reaches the caller instead of becoming -1.
            var content = new StringContent(JsonConvert.SerializeObject(dato, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    // The body must be a JSON integer. A body of "12" gives 12, while a
                    // non-numeric body throws inside the try and becomes -1.
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    return -1;
                }
            }
            catch
            {
                return -1;
            }
        }


        /// <summary>
        /// Posts the whole collection as one JSON array to formacion/{sede}/{codcv} and returns the
        /// server's integer reply. Like SaveDatosPersonales, it returns -1 for a non-2xx status or
        /// any exception inside the try.
        /// </summary>
        public async Task<int> SaveFormaciones(ObservableCollection<Formacion> listaFormaciones, string sede, string codcv)
        {
            string url = urlBase + urlFormacion + sede + "/" + codcv;
            var content = new StringContent(JsonConvert.SerializeObject(listaFormaciones, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    return -1;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Same flow as SaveFormaciones, posting the language list to idiomas/{sede}/{codcv}. It
        /// returns the server integer or -1.
        /// </summary>
        public async Task<int> SaveIdiomas(ObservableCollection<Idioma> lista, string sede, string codcv)
        {
            string url = urlBase + urlIdiomas + sede + "/" + codcv;
            var content = new StringContent(JsonConvert.SerializeObject(lista, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    return -1;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Same flow as SaveFormaciones, posting the IT skills list to informatica/{sede}/{codcv}.
        /// It returns the server integer or -1.
        /// </summary>
        public async Task<int> SaveInformatica(ObservableCollection<Informatica> lista, string sede, string codcv)
        {
            string url = urlBase + urlInformatica + sede + "/" + codcv;
            var content = new StringContent(JsonConvert.SerializeObject(lista, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    return -1;
                }
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Same flow as SaveFormaciones, posting the experience list to experiencia/{sede}/{codcv}.
        /// It returns the server integer or -1.
        /// </summary>
        public async Task<int> SaveExperiencia(ObservableCollection<Experiencia> lista, string sede, string codcv)
        {
            string url = urlBase + urlExperiencia + sede + "/" + codcv;
            var content = new StringContent(JsonConvert.SerializeObject(lista, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    return -1;
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Issues a GET to paises/ and reads the body as a sequence of strings. A non-2xx status
        /// gives an empty List. There is no try block, so timeouts and connection errors propagate.
        /// </summary>
        public async Task<IEnumerable<string>> LoadNacionalidades()
        {
            // This initial collection is replaced in both branches below, so its type never
            // reaches the caller.
            IEnumerable<string> listaNacionalidades = new ObservableCollection<string>();
            string url = urlBase + urlNacionalidades;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                listaNacionalidades = JsonConvert.DeserializeObject<IEnumerable<string>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                listaNacionalidades = new List<string>();
            }
            return listaNacionalidades;
        }

        /// <summary>
        /// Issues a GET to formacion/{sede}/{codcv}. The ToString call on a string returns the same
        /// string, and a null codcv throws before any request is sent. A non-2xx status gives an
        /// empty collection.
        /// </summary>
        public async Task<ObservableCollection<Formacion>> LoadFormacion(string sede, string codcv)
        {
            ObservableCollection<Formacion> lista = new ObservableCollection<Formacion>();
            string url = urlBase + urlFormacion + sede + "/" + codcv.ToString();

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<ObservableCollection<Formacion>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new ObservableCollection<Formacion>();
            }
            return lista;
        }

        /// <summary>
        /// Issues a GET to experiencia/{sede}/{codcv}, using the same path that SaveExperiencia
        /// posts to. A non-2xx status gives an empty collection, and exceptions propagate.
        /// </summary>
        public async Task<ObservableCollection<Experiencia>> LoadExperiencia(string sede, string codcv)
        {
            ObservableCollection<Experiencia> lista = new ObservableCollection<Experiencia>();
            string url = urlBase + urlExperiencia + sede + "/" + codcv.ToString();

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<ObservableCollection<Experiencia>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new ObservableCollection<Experiencia>();
            }
            return lista;
        }

        /// <summary>
        /// Reads the same Experiencia model as LoadExperiencia, but from
        /// experiencia/melbenia/{sede}/{codcv}.
        /// </summary>
        public async Task<ObservableCollection<Experiencia>> LoadExperienciaMelbenia(string sede, string codcv)
        {
            ObservableCollection<Experiencia> lista = new ObservableCollection<Experiencia>();
            string url = urlBase + urlExperienciaMelbenia + sede + "/" + codcv.ToString();

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<ObservableCollection<Experiencia>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new ObservableCollection<Experiencia>();
            }
            return lista;
        }

        /// <summary>
        /// Issues a GET to idiomas/{sede}/{codcv}, the path SaveIdiomas posts to. A non-2xx status
        /// gives an empty collection.
        /// </summary>
        public async Task<ObservableCollection<Idioma>> LoadIdiomas(string sede, string codcv)
        {
            ObservableCollection<Idioma> lista = new ObservableCollection<Idioma>();
            string url = urlBase + urlIdiomas + sede + "/" + codcv.ToString();

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<ObservableCollection<Idioma>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new ObservableCollection<Idioma>();
            }
            return lista;
        }

        /// <summary>
        /// Issues a GET to informatica/{sede}/{codcv}, the path SaveInformatica posts to. A non-2xx
        /// status gives an empty collection.
        /// </summary>
        public async Task<ObservableCollection<Informatica>> LoadInformatica(string sede, string codcv)
        {
            ObservableCollection<Informatica> lista = new ObservableCollection<Informatica>();
            string url = urlBase + urlInformatica + sede + "/" + codcv.ToString();

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<ObservableCollection<Informatica>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new ObservableCollection<Informatica>();
            }
            return lista;
        }
        /// <summary>
        /// Returns the level names for the given sede as plain strings. A non-2xx status gives an
        /// empty list, and exceptions are not caught.
        /// </summary>
        public async Task<List<string>> LoadNivelesFormacion(string sede)
        {
            List<string> lista = new List<string>();
            string url = urlBase + "formacion/niveles/" + sede;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new List<string>();
            }
            return lista;
        }

        /// <summary>
        /// Takes no route values, so every caller gets the same list from experiencia/motivos/.
        /// </summary>
        public async Task<List<string>> LoadMotivosSalida()
        {
            List<string> lista = new List<string>();
            string url = urlBase + "experiencia/motivos/";

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new List<string>();
            }
            return lista;
        }

        /// <summary>
        /// Issues a GET to experiencia/etts/{sede} and reads the reply as a list of strings. A
        /// non-2xx status gives an empty list.
        /// </summary>
        public async Task<List<string>> LoadEtts(string sede)
        {
            List<string> lista = new List<string>();
            string url = urlBase + "experiencia/etts/" + sede;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new List<string>();
            }
            return lista;
        }
        /// <summary>
        /// Issues a GET to idiomas/niveles/{sede}. A non-2xx status gives an empty list.
        /// </summary>
        public async Task<List<string>> LoadNivelesIdiomas(string sede)
        {
            List<string> lista = new List<string>();
            string url = urlBase + "idiomas/niveles/" + sede;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new List<string>();
            }
            return lista;
        }
        /// <summary>
        /// Issues a GET to informatica/aplicaciones/ with no route values. A non-2xx status gives
        /// an empty list.
        /// </summary>
        public async Task<List<string>> LoadAplicaciones()
        {
            List<string> lista = new List<string>();
            string url = urlBase + "informatica/aplicaciones/";

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new List<string>();
            }
            return lista;
        }
        /// <summary>
        /// Issues a GET to permisosconduccion/ and reads PermisoConduccion objects. A non-2xx
        /// status gives an empty List, and exceptions propagate.
        /// </summary>
        public async Task<IEnumerable<PermisoConduccion>> LoadPermisosDisponibles()
        {
            IEnumerable<PermisoConduccion> lista = new ObservableCollection<PermisoConduccion>();
            string url = urlBase + ulrPermisosConduccion;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<IEnumerable<PermisoConduccion>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new List<PermisoConduccion>();
            }
            return lista;
        }
        /// <summary>
        /// Issues a GET to municipios/ with no filter, so the reply holds whatever set the server
        /// returns. A non-2xx status gives an empty List.
        /// </summary>
        public async Task<IEnumerable<Municipio>> LoadMunicipios()
        {
            IEnumerable<Municipio> lista = new ObservableCollection<Municipio>();
            string url = urlBase + urlMunicipios;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<IEnumerable<Municipio>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new List<Municipio>();
            }
            return lista;
        }

        /// <summary>
        /// Uses the same idiomas/ segment as LoadIdiomas but appends no sede or codcv, and reads
        /// the reply as plain strings instead of Idioma objects.
        /// </summary>
        public async Task<List<string>> LoadIdiomasDisponibles()
        {
            List<string> lista = new List<string>();
            string url = urlBase + urlIdiomas;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<List<string>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new List<string>();
            }
            return lista;
        }

        /// <summary>
        /// Issues a GET to provincias/ and reads Provincia objects. A non-2xx status gives an empty
        /// List.
        /// </summary>
        public async Task<IEnumerable<Provincia>> LoadProvincias()
        {
            IEnumerable<Provincia> listaProvincias = new ObservableCollection<Provincia>();
            string url = urlBase + ulrProvincias;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                listaProvincias = JsonConvert.DeserializeObject<IEnumerable<Provincia>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                listaProvincias = new List<Provincia>();
            }
            return listaProvincias;
        }

        /// <summary>
        /// Posts the Usuario as JSON to login/ and returns the server's integer reply. A non-2xx
        /// status and any exception both give -1.
        /// </summary>
        public async Task<int> CheckLoginData(Usuario usr)
        {
            string url = urlBase + urlLogin;

            var content = new StringContent(JsonConvert.SerializeObject(usr, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                return -1;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Issues a GET with sede and codcv and returns the integer in the body, or -1 for a
        /// non-2xx status or an exception. Unlike the list loaders, network errors are caught here.
        /// </summary>
        public async Task<int> CheckRpgd(string sede, string codcv)
        {
            string url = urlBase + "rpgd/ " + sede + "/" + codcv;

            try
            {
                HttpResponseMessage response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                return -1;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Posts the Usuario to forgotpassword/ and returns the server's integer, or -1 for a
        /// non-2xx status or an exception.
        /// </summary>
        public async Task<int> ForgotPassword(Usuario usr)
        {
            string url = urlBase + urlForgotPassword;

            var content = new StringContent(JsonConvert.SerializeObject(usr, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                return -1;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// The URL and the serialization are both inside the try block, so any failure, including
        /// serialization, returns null. A 2xx reply is read back as the registered Usuario.
        /// </summary>
        public async Task<Usuario> Register(Usuario usr)
        {
            try
            {
                string url = urlBase + urlRegister;

                var content = new StringContent(JsonConvert.SerializeObject(usr, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync(url, content);


                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<Usuario>(await response.Content.ReadAsStringAsync());
                }
                else
                    return null;
                
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Issues a GET to ofertas/ with no route values. A non-2xx status gives an empty
        /// collection, and exceptions propagate.
        /// </summary>
        public async Task<ObservableCollection<Oferta>> LoadOfertasDisponibles()
        {
            ObservableCollection<Oferta> lista = new ObservableCollection<Oferta>();
            string url = urlBase + urlOfertas;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<ObservableCollection<Oferta>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new ObservableCollection<Oferta>();
            }
            return lista;
        }

        /// <summary>
        /// Issues a GET for the KillerQuestion list of one offer, identified by sede and codoferta.
        /// A non-2xx status gives an empty collection.
        /// </summary>
        public async Task<ObservableCollection<KillerQuestion>> LoadKillerQuestionsDisponibles(string sede, string codoferta)
        {
            ObservableCollection<KillerQuestion> lista = new ObservableCollection<KillerQuestion>();
            string url = urlBase + "ofertas/killerquestions/ " + sede + "/" + codoferta;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<ObservableCollection<KillerQuestion>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new ObservableCollection<KillerQuestion>();
            }
            return lista;
        }

        /// <summary>
        /// Same pattern as LoadKillerQuestionsDisponibles, returning Filtro objects for the offer
        /// identified by sede and codoferta.
        /// </summary>
        public async Task<ObservableCollection<Filtro>> LoadFiltrosDisponibles(string sede, string codoferta)
        {
            ObservableCollection<Filtro> lista = new ObservableCollection<Filtro>();
            string url = urlBase + "ofertas/filtros/ " + sede + "/" + codoferta;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<ObservableCollection<Filtro>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new ObservableCollection<Filtro>();
            }
            return lista;
        }

        /// <summary>
        /// Returns the server's Result on success. On failure it builds a Result itself: code -2
        /// for a non-2xx status and -1 for an exception, each with a message naming this method.
        /// </summary>
        public async Task<Result> SaveOfertaCv(OfertaCv dato, string sede)
        {
            Result result = new Result();
            // dato.codCv is read before the try block, so a null dato throws to the caller instead
            // of producing a Result.
            string url = urlBase + "ofertas/inscripcion/ " + sede + "/" + dato.codCv.ToString();

            var content = new StringContent(JsonConvert.SerializeObject(dato, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<Result>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    result.code = -2;
                    result.message = "Error Task SaveOfertaCv";
                    return result;
                }
            }
            catch
            {
                result.code = -1;
                result.message = "Error Try SaveOfertaCv";
                return result;
            }
        }

        /// <summary>
        /// Reads the reply as bare integers, whereas LoadOfertasInscritasObject and
        /// LoadOfertasInscritasList read full objects. A non-2xx status gives an empty collection.
        /// </summary>
        public async Task<ObservableCollection<int>> LoadOfertasInscritas(string sede, string codcv)
        {
            ObservableCollection<int> listaInscritas = new ObservableCollection<int>();
            string url = urlBase + "ofertas/inscritas/ " + sede + "/" + codcv;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                listaInscritas = JsonConvert.DeserializeObject<ObservableCollection<int>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                listaInscritas = new ObservableCollection<int>();
            }
            return listaInscritas;
        }

        /// <summary>
        /// Issues a GET and reads OfertaInscrita objects for the given sede and codcv. A non-2xx
        /// status gives an empty collection.
        /// </summary>
        public async Task<ObservableCollection<OfertaInscrita>> LoadOfertasInscritasObject(string sede, string codcv)
        {
            ObservableCollection<OfertaInscrita> listaInscritas = new ObservableCollection<OfertaInscrita>();
            string url = urlBase + "ofertas/inscritasObject/ " + sede + "/" + codcv;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                listaInscritas = JsonConvert.DeserializeObject<ObservableCollection<OfertaInscrita>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                listaInscritas = new ObservableCollection<OfertaInscrita>();
            }
            return listaInscritas;
        }

        /// <summary>
        /// Posts the answers as one JSON array to ofertas/kqrespuestas/{sede}/{codcv}. It uses the
        /// same Result convention as SaveOfertaCv: the server's Result, -2 for a non-2xx status, or
        /// -1 for an exception.
        /// </summary>
        public async Task<Result> SaveKQRespuestas(List<KQRespuesta> lista, string sede, string codcv)
        {
            Result result = new Result();
            string url = urlBase + "ofertas/kqrespuestas/"  + sede + "/"+ codcv;

            var content = new StringContent(JsonConvert.SerializeObject(lista, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<Result>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    result.code = -2;
                    result.message = "Error Task SaveKQRespuestas";
                    return result;
                }
            }
            catch
            {
                result.code = -1;
                result.message = "Error Try SaveKQRespuestas";
                return result;
            }
        }

        /// <summary>
        /// Issues a GET to contratos/{sede}/{codcv}. A non-2xx status returns the empty collection
        /// created at the start. There is no try block, so exceptions propagate.
        /// </summary>
        public async Task<ObservableCollection<Contrato>> LoadContratosDisponibles(string sede, string codcv)
        {
            ObservableCollection<Contrato> _lista = new ObservableCollection<Contrato>();
            client.Timeout = TimeSpan.FromMilliseconds(11000);
            string url = urlBase + urlContratos + sede + "/" + codcv.ToString();
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                _lista = JsonConvert.DeserializeObject<ObservableCollection<Contrato>>(await response.Content.ReadAsStringAsync());
                return _lista;
            }
            else
            {
               return _lista;
            }
        }

        /// <summary>
        /// Posts the Configuracion to configuracion/. The sentinels tell the failure modes apart:
        /// -200 means the server answered with a non-2xx status, and -100 means the request or
        /// parsing threw.
        /// </summary>
        public async Task<int> UpdateConfiguracion(Configuracion item)
        {
            string url = urlBase + urlUpdateConfiguracion;

            var content = new StringContent(JsonConvert.SerializeObject(item, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    return -200;
                }
            }
            catch
            {
                return -100;
            }
        }

        /// <summary>
        /// Issues a GET to codcv/{sede}/{dni} and returns the integer in the body. It returns -200
        /// for a non-2xx status and -100 for an exception, matching UpdateConfiguracion.
        /// </summary>
        public async Task<int> GetCodvByDelegacion(string sede, string dni)
        {
            string url = urlBase + urlGetCodcvBySede + sede + "/" + dni.ToString();

            try
            {
                HttpResponseMessage response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    return -200;
                }
            }
            catch
            {
                return -100;
            }
        }


        /// <summary>
        /// Posts to "rpgd" with nothing appended and uses the same -200 and -100 sentinels as
        /// UpdateConfiguracion.
        /// </summary>
        public async Task<int> UpdateRpgd(Rpgd rpgd)
        {
            string url = urlBase + urlRpgd;

            var content = new StringContent(JsonConvert.SerializeObject(rpgd, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");

            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    return -200;
                }
            }
            catch
            {
                return -100;
            }
        }

        /// <summary>
        /// Issues a GET to nominas/{sede}/{codcv}. A non-2xx status gives an empty collection, and
        /// exceptions propagate.
        /// </summary>
        public async Task<ObservableCollection<Nomina>> LoadNominasDisponibles(string sede, string codcv)
        {
            ObservableCollection<Nomina> lista = new ObservableCollection<Nomina>();
            string url = urlBase + urlNominas + sede + "/" + codcv.ToString();

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<ObservableCollection<Nomina>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new ObservableCollection<Nomina>();
            }
            return lista;
        }

        /// <summary>
        /// Issues a GET to irpf/{sede}/{codcv}. A non-2xx status gives an empty collection.
        /// </summary>
        public async Task<ObservableCollection<Irpf>> LoadIrpfDisponibles(string sede, string codcv)
        {
            ObservableCollection<Irpf> _lista = new ObservableCollection<Irpf>();
            string url = urlBase + urlIrpf + sede + "/" + codcv.ToString();

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                _lista = JsonConvert.DeserializeObject<ObservableCollection<Irpf>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                _lista = new ObservableCollection<Irpf>();
            }
            return _lista;
        }

        /// <summary>
        /// Makes no network call and reads the list from a resource embedded in the running
        /// assembly. If the name does not match an embedded resource, GetManifestResourceStream
        /// returns null and the StreamReader constructor throws ArgumentNullException.
        /// </summary>
        public ObservableCollection<Mutua> LoadMutuasDisponiblesLocal()
        {
            ObservableCollection<Mutua> lista = new ObservableCollection<Mutua>();
            Assembly assembly = Assembly.GetExecutingAssembly();
            // An embedded resource name is made of the assembly's default namespace, its folder
            // path and its file name, joined with dots. Moving or renaming the JSON file changes
            // the name this line needs.
            string resourceName = "Melbenia.App.Data.mutuas.json";

            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                using (StreamReader reader = new StreamReader(stream, Encoding.Default))
                {
                    lista = JsonConvert.DeserializeObject<ObservableCollection<Mutua>>(reader.ReadToEnd());
                }
            }
            return lista;
        }

        /// <summary>
        /// metodo para veriicar la actualizacion de plan de acogida
        /// </summary>
        /// <param name="sede"></param>
        /// <param name="codCv"></param>
        /// <param name="codVideo"></param>
        /// <returns>1 --> actualizado, 0 --> no actualizado</returns>
        public async Task<int> UpdatePlanesAcogida(string sede, string codCv, int codVideo)
        {
            client.Timeout = TimeSpan.FromMilliseconds(10000);
            // Despite its name, the method sends a GET with three route values. For example, sede
            // "A", codCv "7" and codVideo 3 give planesacogida/A/7/3. Besides the documented 1 and
            // 0, it returns -200 for a non-2xx status and -100 for an exception.
            string url = urlBase + urlPlanesAcogida + sede + "/" + codCv + "/" + codVideo.ToString();

            try
            {
                HttpResponseMessage response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    return -200;
                }
            }
            catch
            {
                return -100;
            }
        }

        /// <summary>
        /// metodo para veriicar la firma de modelo145
        /// </summary>  
        /// <returns>1 --> actualizado, 0 --> no actualizado</returns>
        public async Task<int> LoadFirmarModelo145(string dni)
        {
            // The route holds only dni, with no sede. Failures give -200 for a non-2xx status and
            // -100 for an exception.
            string url = urlBase + urlModelo145 + dni.ToString();

            try
            {
                HttpResponseMessage response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    return -200;
                }
            }
            catch
            {
                return -100;
            }
        }

        /// <summary>
        /// metodo para carga de cursos PRL disponibles
        /// </summary>  
        public async Task<ObservableCollection<CursoPrl>> LoadCursosPrlDisponibles(string email, int codcv, string sede)
        {
            // Builds the request body by hand as a JSON object with the fields email, codcv and
            // sede. codcv is added as an int, so it is serialized as a JSON number, as in
            // {"codcv":42}, not as a string.
            JObject jsonResponse = new JObject();
            jsonResponse.Add("email", email);
            jsonResponse.Add("codcv", codcv);
            jsonResponse.Add("sede", sede);
     

            ObservableCollection<CursoPrl> _lista = new ObservableCollection<CursoPrl>();
            var url = urlBase + urlCursosPrl;

            var content = new StringContent(JsonConvert.SerializeObject(jsonResponse, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");
            try
            {
                // Both a non-2xx status and any exception, which the empty catch below swallows,
                // leave _lista as the empty collection created above.
                HttpResponseMessage response = await client.PostAsync(url, content);

                if (response.IsSuccessStatusCode)
                {
                    _lista = JsonConvert.DeserializeObject<ObservableCollection<CursoPrl>>(await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {

            }
            return _lista;
        }


        /// <summary>
        /// Posts the Usuario to useralldata and returns the server's UserAllData on success. On a
        /// non-2xx status or an exception it returns a new UserAllData whose result is -201, so
        /// callers check that field.
        /// </summary>
        public async Task<UserAllData> LoadUserAllData(Usuario usr)
        {
            UserAllData userAllData = new UserAllData();
            string url = urlBase + urlUserAllData;

            var content = new StringContent(JsonConvert.SerializeObject(usr, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");
            try
            {
                HttpResponseMessage response = await client.PostAsync(url, content);
                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<UserAllData>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    userAllData.result = -201;
                    return userAllData;
                }
            }
            catch (Exception)
            {
                userAllData.result = -201;
                return userAllData;
            }
        }

        /// <summary>
        /// Sends a multipart body built by the caller to carretillero/{sede}/{idcv}. It returns the
        /// server integer, -1 for a non-2xx status, or -2 for an exception.
        /// </summary>
        public async Task<int> UploadFileCarretillero(MultipartFormDataContent content, string sede, string idcv)
        {
            try
            {
                string url = urlBase + urlCarretillero + sede + "/" + idcv;
                HttpResponseMessage response = await client.PostAsync(url, content);

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<int>(await response.Content.ReadAsStringAsync());
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception)
            {
                return -2;
            }
        }

        /// <summary>
        /// Adds the accreditation fields to the caller's multipart content before posting it. The
        /// content object is changed in place, so reusing it for a second call would send each
        /// field twice.
        /// </summary>
        public async Task<int> UploadFileAcreditacionProfesional(MultipartFormDataContent content, string sede, string idcv, AcreditacionProfesionalDTO newAcreditacionProfesional)
        {
            try
            {
                // StringContent rejects a null string, so a null tipo throws here. The exception
                // is caught and the method returns -2.
                content.Add(new StringContent(newAcreditacionProfesional.tipo), "tipo");
                content.Add(new StringContent(newAcreditacionProfesional.documento.ToString() ?? "documento"), "documento");
                // A missing fecha is replaced with the current local time, formatted by
                // DateTime.ToString in the current culture.
                content.Add(new StringContent(newAcreditacionProfesional.fecha ?? DateTime.Now.ToString()), "fecha");
                content.Add(new StringContent(newAcreditacionProfesional.fechaCaducidad ?? ""), "fechaCaducidad");
                content.Add(new StringContent(newAcreditacionProfesional.entidadEmisora ?? ""), "entidadEmisora");
                content.Add(new StringContent(newAcreditacionProfesional.numeroHoras.ToString() ?? "0"), "numeroHoras");

                // Posts to acreditacionprofesional/{sede}/{idcv}, the same path that
                // CheckAcreditacionesProfesionales reads with a GET.
                string url = urlBase + urlAcreditacionProfesional + sede + "/" + idcv;

                HttpResponseMessage response = await client.PostAsync(url, content);

                if (response.IsSuccessStatusCode)
                {
                    // The body is parsed as plain text, not as JSON. A body of "15" gives 15,
                    // while a quoted or non-numeric body throws FormatException, which is caught
                    // and returned as -2.
                    int id = Convert.ToInt32(await response.Content.ReadAsStringAsync());

                    return id;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception)
            {
                return -2;
            }
        }

        /// <summary>
        /// Issues a GET on the same path the upload posts to and reads AcreditacionProfesional
        /// objects. A non-2xx status gives an empty collection, and exceptions propagate.
        /// </summary>
        public async Task<ObservableCollection<AcreditacionProfesional>> CheckAcreditacionesProfesionales(string sede, string codcv)
        {
            ObservableCollection<AcreditacionProfesional> lista = new ObservableCollection<AcreditacionProfesional>();
            string url = urlBase + urlAcreditacionProfesional + sede + "/" + codcv.ToString();

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                lista = JsonConvert.DeserializeObject<ObservableCollection<AcreditacionProfesional>>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                lista = new ObservableCollection<AcreditacionProfesional>();
            }
            return lista;
        }


        /// <summary>
        /// Posts the BajaUsuario with codcv in the route. It returns the body parsed as an integer,
        /// or -1 for a non-2xx status. There is no try block, so network errors and a non-numeric
        /// body propagate as exceptions.
        /// </summary>
        public async Task<int> EliminarCuenta(BajaUsuario bajaUsuario, string codcv)
        {
            string url = urlBase + "eliminarcuenta//" + codcv;

            var content = new StringContent(JsonConvert.SerializeObject(bajaUsuario, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(url, content);
            if (response.IsSuccessStatusCode)
            {
                return Convert.ToInt32(await response.Content.ReadAsStringAsync());
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Issues a GET and returns the body parsed with Convert.ToInt32, or -100 for a non-2xx
        /// status. Connection errors and non-numeric bodies are not caught.
        /// </summary>
        public async Task<int> ShowLlamamiento(string sede, int codcv)
        {
            string url = urlBase + "llamamiento//show/" + sede + "/" + codcv.ToString();

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                return Convert.ToInt32(await response.Content.ReadAsStringAsync());
            }
            else
            {
                return -100;
            }
        }
        /// <summary>
        /// Issues a GET to llamamiento/{sede}/{codcv}, where codcv is an int converted to text. A
        /// non-2xx status returns the empty collection created at the start.
        /// </summary>
        public async Task<ObservableCollection<Llamamiento>> LoadLlamamiento(string sede, int codcv)
        {
            ObservableCollection<Llamamiento> _lista = new ObservableCollection<Llamamiento>();
            string url = urlBase + urlLlamamiento + sede + "/" + codcv.ToString();
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                _lista = JsonConvert.DeserializeObject<ObservableCollection<Llamamiento>>(await response.Content.ReadAsStringAsync());
                return _lista;
            }
            else
            {
                return _lista;
            }

        }

        /// <summary>
        /// Posts the LlamamientoAceptacion to llamamiento/ with no route values. It returns the
        /// body parsed as an integer, or -100 for a non-2xx status, and exceptions propagate.
        /// </summary>
        public async Task<int> PostLlamamientoAceptacion(LlamamientoAceptacion llamamientoAceptacion)
        {
            string url = urlBase + urlLlamamiento;

            var content = new StringContent(JsonConvert.SerializeObject(llamamientoAceptacion, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(url, content);
            if (response.IsSuccessStatusCode)
            {
                return Convert.ToInt32(await response.Content.ReadAsStringAsync());
            }
            else
            {
                return -100;
            }
        }

        /// <summary>
        /// Issues a GET to disponibilidad/{sede}/{codcv}. It returns the body as an integer or -999
        /// for a non-2xx status, so callers compare against -999 to detect a failed request.
        /// </summary>
        public async Task<int> GetDisponibilidad(string sede, string codcv)
        {
            string url = urlBase + urlDisponibilidad + sede + "/" + codcv;

            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                return Convert.ToInt32(await response.Content.ReadAsStringAsync());

            }
            else
            {
                return -999;
            }
        }

        /// <summary>
        /// Posts the Disponibilidad to disponibilidad/, the path GetDisponibilidad reads with route
        /// values appended. It uses the same -999 sentinel and lets exceptions propagate.
        /// </summary>
        public async Task<int> PostDisponibilidad(Disponibilidad disponibilidad)
        {
            string url = urlBase + urlDisponibilidad;

            var content = new StringContent(JsonConvert.SerializeObject(disponibilidad, Newtonsoft.Json.Formatting.None), System.Text.Encoding.UTF8, "application/json");
            HttpResponseMessage response = await client.PostAsync(url, content);
            if (response.IsSuccessStatusCode)
            {
                return Convert.ToInt32(await response.Content.ReadAsStringAsync());

            }
            else
            {
                return -999;
            }
        }

        /// <summary>
        /// Reads full Oferta objects for the offers a codcv is registered in, from
        /// ofertas/inscritasList/{sede}/{codcv}. A non-2xx status returns the empty collection
        /// created at the start.
        /// </summary>
        public async Task<ObservableCollection<Oferta>> LoadOfertasInscritasList(string sede, string codcv)
        {
            ObservableCollection<Oferta> _lista = new ObservableCollection<Oferta>();
            string url = urlBase + urlOfertasInscritasList + sede + "/" + codcv;
            HttpResponseMessage response = await client.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                _lista = JsonConvert.DeserializeObject<ObservableCollection<Oferta>>(await response.Content.ReadAsStringAsync());
                return _lista;
            }
            else
            {
                return _lista;
            }

        }



    }
}
