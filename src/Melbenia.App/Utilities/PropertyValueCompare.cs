/*
 * Decides whether an edited object still matches its counterpart. Every public property present on
 * both with the same name and type must hold Equals-equal values, ignoring permisos, listaErrores,
 * unSavedChanges and Foto. The driving-permit list is then compared separately, not against either
 * argument. It compares Data.datosPersonales.permisos with an original DatoPersonal stored as JSON
 * under itemOriginal in Application.Current.Properties.
 */
using Melbenia.App.Model;
using Melbenia.App.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    public class PropertyValueCompare<TParent, TChild>
            where TParent : class
        where TChild : class
    {
        // Devuelve si el valor de todas las propiedades son iguales
        public static bool AreValuesEquals(TParent parent, TChild child)
        {
            var parentProperties = parent.GetType().GetProperties();
            var childProperties = child.GetType().GetProperties();
            foreach (var parentProperty in parentProperties)
            {
                foreach (var childProperty in childProperties)
                {
                    if (parentProperty.Name.Equals("permisos") || parentProperty.Name.Equals("listaErrores")
                    || parentProperty.Name.Equals("unSavedChanges") || parentProperty.Name.Equals("Foto"))
                        continue;

                    if (parentProperty.Name == childProperty.Name && parentProperty.PropertyType == childProperty.PropertyType)
                    {
                        // Equals(object, object) treats two nulls as equal and otherwise defers to
                        // the value's own Equals; the first mismatch returns false.
                        if (Equals(parentProperty.GetValue(parent), childProperty.GetValue(child)))
                            break;
                        return false;
                    }
                }
            }
            return AreEqualsPermisosConduccionList();
        }

        private static bool AreEqualsPermisosConduccionList()
        {
            var listPermisosItem = Data.datosPersonales.permisos;
            //Miramos si existe en la appCache alguna copia del datoperonal original
            if (Application.Current.Properties.ContainsKey("itemOriginal") &&
                !string.IsNullOrEmpty(Application.Current.Properties["itemOriginal"].ToString()) &&
            !string.IsNullOrEmpty(JsonConvert.DeserializeObject<DatoPersonal>(Application.Current.Properties["itemOriginal"].ToString()).permisos.ToString()))
            {
                var listPermisosOriginal = new List<PermisoConduccion>(JsonConvert.DeserializeObject<DatoPersonal>(Application.Current.Properties["itemOriginal"].ToString()).permisos);
                // Equal counts plus every current codpermiso being found in the original counts as
                // unchanged, so duplicates can hide a difference: current A,A against original A,B
                // returns true.
                if (listPermisosItem.Count == listPermisosOriginal.Count)
                {
                    foreach (var permiso in listPermisosItem)
                    {
                        if (listPermisosOriginal.Find(p => p.codpermiso == permiso.codpermiso) == null)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            //sino se comprueba que este vacio
            else if (listPermisosItem.Count > 0)
            {
                // Without a usable cached original, the list counts as unchanged only when it is
                // empty.
                return false;
            }
            return true;
        }
    }
}
