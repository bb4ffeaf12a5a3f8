/*
 * Resets session state in two places: the static collections on Data, each assigned a fresh empty
 * instance, and the string properties of the running App. It also drops the "itemOriginal" entry
 * from Application.Current.Properties. The two methods do the same work, except that only CleanAll
 * replaces Data.usuario.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Melbenia.App.Model;
using Melbenia.App.Services;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
	/// <summary>
	/// Clases para limpiar master data del objeto data, y de las propiedades de la aplicación
	/// </summary>
	public class CleanAppKeys
	{
		/// <summary>
		/// Full reset. Along with every other collection, Data.usuario gets a new empty Usuario.
		/// </summary>
		public static void CleanAll()
		{
			// Each collection is assigned a new empty instance rather than null, so code that
			// reads Data after the reset can enumerate it without null checks.
			Data.datosPersonales = new DatoPersonal();
			Data.usuario = new Usuario();
			Data.permisosDisponibles = new List<PermisoConduccion>();
			Data.ofertasInscritas = new ObservableCollection<int>();
			Data.NivelesFormacion = new List<string>();
			Data.NivelesIdiomas = new List<string>();
			Data.MotivosSalida = new List<string>();
			Data.Etts = new List<string>();
			Data.Formaciones = new ObservableCollection<Formacion>();
			Data.Experiencia = new ObservableCollection<Experiencia>();
			Data.ExperienciaMelbenia = new ObservableCollection<Experiencia>();
			Data.Idiomas = new ObservableCollection<Idioma>();
			Data.Informatica = new ObservableCollection<Informatica>();
			Data.ofertasDisponibles = new ObservableCollection<Oferta>();
			Data.NivelesInformatica = new List<string>();
			Data.Aplicaciones = new List<string>();
			Data.ListaAnosFin = new List<string>();
			Data.ofertasDisponibles = new ObservableCollection<Oferta>();
			Data.killerQuestionsDisponibles = new ObservableCollection<KillerQuestion>();
			Data.filtrosDisponibles = new ObservableCollection<Filtro>();
			Data.ofertasInscritas = new ObservableCollection<int>();
			Data.ofertasInscritasObject = new ObservableCollection<OfertaInscrita>();
			Data.contratosDisponibles = new ObservableCollection<Contrato>();


			// The "as" cast gives null if Application.Current is not an App, and the next line
			// would then throw. The method must run only once the App instance is current.
			var app = Application.Current as App;
			app.idCV = string.Empty;
			app.email = string.Empty;
			app.pwd = string.Empty;
			app.sede = string.Empty;
			// isLogged and isNewRegistry hold text, so they are reset to "false". The cached lists
			// and credentials are reset to the empty string instead.
			app.isLogged = "false";
			app.isNewRegistry = "false";
			app.nacionalidadesDisponibles = string.Empty;
			app.permisosDisponibles = string.Empty;
			app.municipiosDisponibles = string.Empty;
			app.provinciasDisponibles = string.Empty;
			app.idiomasDisponibles = string.Empty;
			app.NivelesFormacion = string.Empty;
			app.NivelesIdiomas = string.Empty;
			app.Aplicaciones = string.Empty;
			app.Etts = string.Empty;
			app.MotivosSalida = string.Empty;

			// Removes the "itemOriginal" entry from the application Properties dictionary, guarded
			// by a key check.
			if (Application.Current.Properties.ContainsKey("itemOriginal"))
				Application.Current.Properties.Remove("itemOriginal");
		}

		/// <summary>
		/// Same reset as CleanAll, but Data.usuario is not touched, so whatever Usuario object was
		/// assigned before the call is still there afterwards.
		/// </summary>
		public static void CleanForPerfomLogin()
		{
			Data.datosPersonales = new DatoPersonal();
			Data.permisosDisponibles = new List<PermisoConduccion>();
			Data.ofertasInscritas = new ObservableCollection<int>();
			Data.NivelesFormacion = new List<string>();
			Data.NivelesIdiomas = new List<string>();
			Data.MotivosSalida = new List<string>();
			Data.Etts = new List<string>();
			Data.Formaciones = new ObservableCollection<Formacion>();
			Data.Experiencia = new ObservableCollection<Experiencia>();
			Data.ExperienciaMelbenia = new ObservableCollection<Experiencia>();
			Data.Idiomas = new ObservableCollection<Idioma>();
			Data.Informatica = new ObservableCollection<Informatica>();
			Data.ofertasDisponibles = new ObservableCollection<Oferta>();
			Data.NivelesInformatica = new List<string>();
			Data.Aplicaciones = new List<string>();
			Data.ListaAnosFin = new List<string>();
			Data.ofertasDisponibles = new ObservableCollection<Oferta>();
			Data.killerQuestionsDisponibles = new ObservableCollection<KillerQuestion>();
			Data.filtrosDisponibles = new ObservableCollection<Filtro>();
			Data.ofertasInscritas = new ObservableCollection<int>();
			Data.ofertasInscritasObject = new ObservableCollection<OfertaInscrita>();
			Data.contratosDisponibles = new ObservableCollection<Contrato>();
            

			// Needs Application.Current to be the App instance, as in CleanAll, or the first
			// assignment throws.
			var app = Application.Current as App;
			app.idCV = string.Empty;
			app.email = string.Empty;
			app.pwd = string.Empty;
			app.sede = string.Empty;
			app.isLogged = "false";
			app.isNewRegistry = "false";
			app.nacionalidadesDisponibles = string.Empty;
			app.permisosDisponibles = string.Empty;
			app.municipiosDisponibles = string.Empty;
			app.provinciasDisponibles = string.Empty;
			app.idiomasDisponibles = string.Empty;
			app.NivelesFormacion = string.Empty;
			app.NivelesIdiomas = string.Empty;
			app.Aplicaciones = string.Empty;
			app.Etts = string.Empty;
			app.MotivosSalida = string.Empty;

			// Same removal of "itemOriginal" as in CleanAll.
			if (Application.Current.Properties.ContainsKey("itemOriginal"))
				Application.Current.Properties.Remove("itemOriginal");

            
		}
	}
}
