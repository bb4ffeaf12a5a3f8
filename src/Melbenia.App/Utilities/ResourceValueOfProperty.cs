/*
 * Looks up localized display text for property names in resource files; a key that is absent
 * yields null.
 */
using System.Resources;
using Melbenia.App.Model;
using Melbenia.App.Resources;

namespace Melbenia.App.Utilities
{
    public class ResourceValueOfProperty
    {
        public static object GetValue(string propertyName)
        {
            var resourceKey = "prop" + FirstLetterToUpper.GetText(propertyName);
            return AppResources.ResourceManager.GetObject(resourceKey);
        }


        public static object GetValueByTypeObject(object item, string resourceKey)
        {
            // DatoPersonal items use the name as the key directly, while any other type gets the
            // prop prefix through GetValue.
            if (item.GetType() == typeof(DatoPersonal))
            {
                return Resources_DatosPersonales.ResourceManager.GetObject(resourceKey);
            }
            else
            {
                return GetValue(resourceKey);
            }
        }
    }
}
