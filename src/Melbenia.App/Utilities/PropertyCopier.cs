/*
 * Uses reflection to copy each public property of one object into the property of another that has
 * the same name and exactly the same type. Properties are read from the runtime types, and
 * unmatched ones are left untouched.
 */
using System.Reflection;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    public class PropertyCopier<TParent, TChild>
        where TParent : class
        where TChild : class
    {
        // Las propiedades físicas del objeto parent se añaden en las propiedades físicas del objecto child
        public static void Copy(TParent parent, TChild child)
        {
            var parentProperties = parent.GetType().GetProperties();
            var childProperties = child.GetType().GetProperties();
            foreach (var parentProperty in parentProperties)
            {
                foreach (var childProperty in childProperties)
                {
                    if (parentProperty.Name == childProperty.Name && parentProperty.PropertyType == childProperty.PropertyType)
                    {
                        // A read-only match makes SetValue throw and stops the copy partway.
                        childProperty.SetValue(child, parentProperty.GetValue(parent));
                        break;
                    }
                }
            }
        }
    }
}
