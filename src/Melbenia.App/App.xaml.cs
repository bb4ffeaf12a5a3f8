/*
 * Application root that picks the first screen from the stored isLogged value and exposes typed
 * accessors over the Xamarin.Forms Properties dictionary. The constructor calls CheckIsLogged.
 * When logged in, it refreshes isOficinaCerrada for the stored sede and shows the loading page.
 * Otherwise it wipes stored keys and starts the intro flow. LoadMainPage later reads that same
 * flag to choose the first detail page of the side menu. Each property reads and writes one
 * Properties entry, so its value is shared with any code using the same key string. Incoming app
 * links either re-run the login check or hand the URI to the system.
 */
using Melbenia.App.Pages;
using Melbenia.App.Resources;
using Melbenia.App.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: ExportFont("Typenework.ttf", Alias = "Typenework")]

namespace Melbenia.App
{
    public partial class App : Application
    {
        /// <summary>
        /// Each constant names one Properties entry; changing a string leaves values already saved
        /// under the old key unread.
        /// </summary>
        const string idCVKey = "idCV";
        const string emailKey = "email";
        const string pwdKey = "pwd";
        const string sedeKey = "sede";
        const string isLoggedKey = "isLogged";
        const string isNewRegistryKey = "isNewRegistry";

        /// <summary>
        /// Entries from here down return null when absent, unlike the login entries above, which
        /// default to an empty string or "false".
        /// </summary>
        const string datosPersonalesKey = "datosPersonales";
        const string nacionalidadesDisponiblesKey = "nacionalidadesDisponibles";
        const string permisosDisponiblesKey = "permisosDisponibles";
        const string municipiosDisponiblesKey = "municipiosDisponibles";
        const string provinciasDisponiblesKey = "provinciasDisponibles";
        const string idiomasDisponiblesKey = "idiomasDisponibles";

        const string NivelesFormacionKey = "NivelesFormacion";
        const string NivelesIdiomasKey = "NivelesIdiomas";
        const string AplicacionesKey = "Aplicaciones";
        const string EttsKey = "Etts";
        const string MotivosSalidaKey = "MotivosSalida";
        const string isOficinaCerradaKey = "isOficinaCerrada";

        public static Pages.pageDatosPersonales pageDatosPersonales { get; set; }

        public App()
        {
            // CheckIsLogged assigns MainPage, so the app has a root page by the time the
            // constructor returns.
            InitializeComponent();
            CheckIsLogged();
        }

        /// <summary>
        /// Routes by the stored isLogged string; ToUpper makes the comparison ignore case, so
        /// "true" and "True" both count, while a missing key reads as "false". Also reached from
        /// OnAppLinkRequestReceived, where it replaces MainPage again.
        /// </summary>
        public void CheckIsLogged()
        {
            if (this.isLogged.ToUpper().Equals("TRUE"))
            {
                // Stored before the loading page is created so that LoadMainPage, called later,
                // sees the result for the current sede.
                isOficinaCerrada = OficinaCerradaService.CheckOficina(sede);
                MainPage = new pageLoadingPage();
            }
            else
            {
                // Wait blocks the calling thread until CleanAll finishes, so the intro page never
                // appears while stored keys are still being cleared; an exception from CleanAll
                // surfaces from Wait as an AggregateException.
                Task task = new Task(() =>
                {
                    Utilities.CleanAppKeys.CleanAll();
                });

                task.Start();
                task.Wait();

                // The bar colors match those set in LoadMainPage and ChangeToPage.
                MainPage = new NavigationPage(new pageIntro())
                {
                    BarBackgroundColor = Color.FromHex("#F3C43C"),
                    BarTextColor = Color.FromHex("#FFF")
                };
            }           
        }

        public static Page LoadLoadingPage()
        {
            return new pageLoadingPage();
        }

        public static Page LoadRpgdPage()
        {
            return new Pages.pageRpgd();

        }

        /// <summary>
        /// Builds the side-menu shell with PageOficinaNoDisponible for the stored sede as the
        /// detail when isOficinaCerrada is true, otherwise pageOfertas; an absent flag reads as
        /// false, so pageOfertas is the default.
        /// </summary>
        public static MasterDetailPage LoadMainPage()
        {
            var menu = new HamburguerMenu();
            NavigationPage NavPage;

            App app = (Current as App);
            if (app.isOficinaCerrada)
            {
                NavPage = new NavigationPage(new PageOficinaNoDisponible(app.sede));
            }
            else
            {
                NavPage = new NavigationPage(new pageOfertas());
            }

            menu.Detail = NavPage;
            NavPage.BarBackgroundColor = Color.FromHex("#F3C43C");
            NavPage.BarTextColor = Color.FromHex("#FFF");

            return menu;
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        /// <summary>
        /// Getters return the stored object's ToString(), or an empty string when the key has never
        /// been set.
        /// </summary>
        public string idCV
        {
            get
            {
                if (this.Properties.ContainsKey(idCVKey))
                    return this.Properties[idCVKey].ToString();
                else
                    return "";
            }
            set
            {
                this.Properties[idCVKey] = value;
            }
        }

        public string email
        {
            get
            {
                if (this.Properties.ContainsKey(emailKey))
                    return this.Properties[emailKey].ToString();
                else
                    return "";
            }
            set
            {
                // Only this setter converts with ToString(), so assigning null throws here instead
                // of being stored.
                this.Properties[emailKey] = value.ToString();
            }
        }

        public string pwd
        {
            get
            {
                if (this.Properties.ContainsKey(pwdKey))
                    return this.Properties[pwdKey].ToString();
                else
                    return "";
            }
            set
            {
                this.Properties[pwdKey] = value;
            }
        }

        public string sede
        {
            get
            {
                if (this.Properties.ContainsKey(sedeKey))
                    return this.Properties[sedeKey].ToString();
                else
                    return "";
            }
            set
            {
                this.Properties[sedeKey] = value;
            }
        }

        /// <summary>
        /// Kept as a string, not a bool: CheckIsLogged compares it case-insensitively with "TRUE",
        /// and the absent-key default is the string "false".
        /// </summary>
        public string isLogged
        {
            get
            {
                if (this.Properties.ContainsKey(isLoggedKey))
                    return this.Properties[isLoggedKey].ToString();
                else
                    return "false";
            }
            set
            {
                this.Properties[isLoggedKey] = value;
            }
        }

        public string isNewRegistry
        {
            get
            {
                if (this.Properties.ContainsKey(isNewRegistryKey))
                    return this.Properties[isNewRegistryKey].ToString();
                else
                    return "false";
            }
            set
            {
                this.Properties[isNewRegistryKey] = value;
            }
        }

        public static object RestServices { get; private set; }

        /// <summary>
        /// Returning null when absent lets callers tell a value that was never cached apart from an
        /// empty string.
        /// </summary>
        public string datosPersonales
        {
            get
            {
                if (this.Properties.ContainsKey(datosPersonalesKey))
                    return this.Properties[datosPersonalesKey].ToString();
                else
                    return null;
            }
            set
            {
                this.Properties[datosPersonalesKey] = value;
            }
        }

        public string nacionalidadesDisponibles
        {
            get
            {
                if (this.Properties.ContainsKey(nacionalidadesDisponiblesKey))
                    return this.Properties[nacionalidadesDisponiblesKey].ToString();
                else
                    return null;
            }
            set
            {
                this.Properties[nacionalidadesDisponiblesKey] = value;
            }
        }

        public string permisosDisponibles
        {
            get
            {
                if (this.Properties.ContainsKey(permisosDisponiblesKey))
                    return this.Properties[permisosDisponiblesKey].ToString();
                else
                    return null;
            }
            set
            {
                this.Properties[permisosDisponiblesKey] = value;
            }
        }

        public string municipiosDisponibles
        {
            get
            {
                if (this.Properties.ContainsKey(municipiosDisponiblesKey))
                    return this.Properties[municipiosDisponiblesKey].ToString();
                else
                    return null;
            }
            set
            {
                this.Properties[municipiosDisponiblesKey] = value;
            }
        }

        public string provinciasDisponibles
        {
            get
            {
                if (this.Properties.ContainsKey(provinciasDisponiblesKey))
                    return this.Properties[provinciasDisponiblesKey].ToString();
                else
                    return null;
            }
            set
            {
                this.Properties[provinciasDisponiblesKey] = value;
            }
        }

        public string idiomasDisponibles
        {
            get
            {
                if (this.Properties.ContainsKey(idiomasDisponiblesKey))
                    return this.Properties[idiomasDisponiblesKey].ToString();
                else
                    return null;
            }
            set
            {
                this.Properties[idiomasDisponiblesKey] = value;
            }
        }

        public string NivelesFormacion
        {
            get
            {
                if (this.Properties.ContainsKey(NivelesFormacionKey))
                    return this.Properties[NivelesFormacionKey].ToString();
                else
                    return null;
            }
            set
            {
                this.Properties[NivelesFormacionKey] = value;
            }
        }

        public string NivelesIdiomas
        {
            get
            {
                if (this.Properties.ContainsKey(NivelesIdiomasKey))
                    return this.Properties[NivelesIdiomasKey].ToString();
                else
                    return null;
            }
            set
            {
                this.Properties[NivelesIdiomasKey] = value;
            }
        }

        public string Aplicaciones
        {
            get
            {
                if (this.Properties.ContainsKey(AplicacionesKey))
                    return this.Properties[AplicacionesKey].ToString();
                else
                    return null;
            }
            set
            {
                this.Properties[AplicacionesKey] = value;
            }
        }

        public string Etts
        {
            get
            {
                if (this.Properties.ContainsKey(EttsKey))
                    return this.Properties[EttsKey].ToString();
                else
                    return null;
            }
            set
            {
                this.Properties[EttsKey] = value;
            }
        }

        public string MotivosSalida
        {
            get
            {
                if (this.Properties.ContainsKey(MotivosSalidaKey))
                    return this.Properties[MotivosSalidaKey].ToString();
                else
                    return null;
            }
            set
            {
                this.Properties[MotivosSalidaKey] = value;
            }
        }

        /// <summary>
        /// Unlike the string accessors, this one casts the stored object directly to bool, so the
        /// entry must hold a boxed bool or the getter throws InvalidCastException.
        /// </summary>
        public bool isOficinaCerrada
        {
            get
            {
                if (this.Properties.ContainsKey(isOficinaCerradaKey))
                    return (bool)this.Properties[isOficinaCerradaKey];
                else
                    return false;
            }
            set
            {
                this.Properties[isOficinaCerradaKey] = value;
            }
        }

        /// <summary>
        /// Links are handled only when the host ends with the checked domain, ignoring case; links
        /// to any other host are ignored.
        /// </summary>
        protected override void OnAppLinkRequestReceived(Uri uri)
        {

            if (uri.Host.EndsWith("melbenia.com", StringComparison.OrdinalIgnoreCase))
            {
                // Segments[0] is "/" for an absolute path, so two segments are needed to read the
                // first path part; for "/trabajadores/ofertas", Segments[1] is "trabajadores/",
                // which becomes "trabajadores" once the slash is removed.
                if (uri.Segments != null && uri.Segments.Length > 1)
                {
                    if(uri.Segments[1].Replace("/", "") == "trabajadores")
                    {
                        // Re-runs the startup routing, replacing MainPage with the loading page or
                        // the intro flow according to isLogged.
                        CheckIsLogged();
                    }
                    else
                    {
                        // The returned task is not awaited, so the handler returns before the
                        // system tries to open the URI, and the result is discarded.
                        Launcher.TryOpenAsync(uri);
                    }
                }
            }
        }
    }
}
