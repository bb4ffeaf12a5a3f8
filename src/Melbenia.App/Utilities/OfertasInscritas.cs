/*
 * Marks which available job offers the current user is already enrolled in. It maps appSede to a
 * delegation and widens that to the whole Catalonia or Euskadi group when the delegation belongs
 * to one. For each delegation in turn, it fetches the user's codv by DNINIE and loads enrolled
 * offers into Data.ofertasInscritasObject. Each loaded entry then sets inscrito on the offer in
 * Data.ofertasDisponibles with the same codigo and delegacion.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melbenia.App.Model;
using Melbenia.App.Services;

namespace Melbenia.App.Utilities
{
    public class OfertasInscritas
    {
        public static async Task GetMisOfertas(string appSede)
        {
            var delegacion = DelegacionesBaseDatos.GetDelegacionByBaseDatos(appSede);

            //Recuperamos la lista de ofertas inscritas de la delegaciones de cataluña
            List<string> delegaciones = new List<string> { delegacion.ToUpper() };
            if (Data.delegacionesCatalunya.Contains(delegacion.ToUpper()))
            {
                delegaciones = Data.delegacionesCatalunya;
            }

            // Checked after Catalonia, so a delegation listed in both groups ends up with the
            // Euskadi list.
            if (Data.delegacionesEuskadi.Contains(delegacion.ToUpper()))
            {
                delegaciones = Data.delegacionesEuskadi;
            }

            Data.ofertasInscritasObject = new ObservableCollection<OfertaInscrita>();
            foreach (string sede in delegaciones)
            {
                RestService rest = new RestService();
                string baseDatosByDelegacion = DelegacionesBaseDatos.GetBaseDatosByDelegacion(sede);
                var codv = await rest.GetCodvByDelegacion(baseDatosByDelegacion, Data.datosPersonales.DNINIE);
                await Data.LoadOfertasInscritasObject(baseDatosByDelegacion, codv.ToString());
            }

            //Actualizamos el listado de ofertas con las ofertas donde el usuario esta inscrito
            foreach (var ofertaInscrita in Data.ofertasInscritasObject)
            {
                var ofertaDisponible =
                    Data.ofertasDisponibles.FirstOrDefault(x => x.codigo == ofertaInscrita.codOferta && x.delegacion == ofertaInscrita.delegacion);
                // Unmatched entries are skipped, and no flag is ever reset to false here.
                if (ofertaDisponible != null)
                    ofertaDisponible.inscrito = true;
            }
        }
    }
}
