/*
 * Static helpers that work on observable collections by reading a property by name through
 * reflection. They find an item by a matching property value, remove an item once the user
 * confirms in a dialog, compute the next numeric code, and show the standard save and validation
 * alerts on the main page. The lookup by code and the next-code logic read the property named
 * "codigo", so the item type must expose it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Melbenia.App.Resources;
using Xamarin.Forms;

namespace Melbenia.App.Services
{
    public class CrudService<TObject, TCollection> 
    where TObject : class
    where TCollection : ObservableCollection<TObject>
    {
        /// <summary>
        /// Returns the first element whose named property, turned into text, equals the same
        /// property of myItem, or null when none matches. Because the values are compared as text,
        /// an int 5 and a string "5" count as equal. A missing property or a null value throws
        /// instead of matching.
        /// </summary>
        public static TObject GetItemFromList(TObject myItem, ObservableCollection<TObject> list, string propertyName)
        {
            return list.Where(item => item.GetType().GetProperty(propertyName).GetValue(item, null).ToString() == myItem.GetType().GetProperty(propertyName).GetValue(myItem, null).ToString()).FirstOrDefault();
        }

        public static TObject GetItemFromListByCodigo(TObject myItem, ObservableCollection<TObject> myList)
        {
            string propertyName = "codigo";
            // Compares the boxed values with Equals, so the types must agree as well as the
            // values: a boxed int 5 does not equal a boxed long 5.
            return myList.Where(item => item.GetType().GetProperty(propertyName).GetValue(item, null).Equals(myItem.GetType().GetProperty(propertyName).GetValue(myItem, null))).FirstOrDefault();
        }

        public static async Task DeleteItemFromList(TObject myItem, ObservableCollection<TObject> myList, string propertyName)
        {
            // The item is found by "codigo"; propertyName only picks the value that is shown,
            // upper-cased, on its own line in the confirmation text.
            TObject listItem = GetItemFromListByCodigo(myItem, myList);
            var id = listItem.GetType().GetProperty(propertyName).GetValue(listItem, null);

            if (await Application.Current.MainPage.DisplayAlert(AppResources.msgConfirmDelete.ToLower(), string.Format("{0} {1} {2}", AppResources.msgWarnDelete.ToLower(), System.Environment.NewLine, id.ToString().ToUpper()), AppResources.msgVale.ToLower(), AppResources.msgCancelar.ToLower()))
            {
                // Removal happens only when the user picks the accept button; cancel leaves the
                // list as it was.
                myList.Remove(listItem);
            }
        }
        public static async Task<int> SaveList(TObject myItem, ObservableCollection<TObject> myList, Task<int> myTask)
        {
                return await myTask;
        }

        public static async Task SaveListOk()
        {
            await Application.Current.MainPage.DisplayAlert(AppResources.msgBien.ToLower(), AppResources.msgBienGeneralGuardar.ToLower(), AppResources.msgVale.ToLower());
        }

        public static async Task SaveListError(string msgTxt)
        {
            await Application.Current.MainPage.DisplayAlert(AppResources.msgError.ToLower(), msgTxt.ToLower(), AppResources.msgVale.ToLower());
        }

        public static async Task ShowErrorFromValidate(List<string> listaErrores)
        {
            // An empty error list still shows the dialog, with a generic unidentified-error text
            // in place of the joined messages.
            if (listaErrores.Count > 0)
            {
                string errores = string.Join(System.Environment.NewLine, listaErrores);
                await Application.Current.MainPage.DisplayAlert(AppResources.msgErrorAlValidar.ToLower(), errores, AppResources.msgTryAgain.ToLower());
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.msgErrorAlValidar.ToLower(), AppResources.msgErrorNoIdentificado.ToLower(), AppResources.msgTryAgain.ToLower());
            }
        }

        public static int GetNextIdCodigo(ObservableCollection<TObject> myList)
        {
            string propertyName = "codigo";
            try
            {
                // Orders by the boxed property values with the default comparer and takes the
                // highest. An empty list makes First throw, and the catch then returns 1, as does
                // any reflection or conversion failure. With codes 3, 7 and 5 the highest is 7 and
                // the result is 8.
                var ultimo = myList.OrderByDescending(x => x.GetType().GetProperty(propertyName).GetValue(x, null)).First();
                return (System.Convert.ToInt32(ultimo.GetType().GetProperty(propertyName).GetValue(ultimo, null)) + 1);
            }
            catch
            {
                return 1;
            }
        }
    } 
}
