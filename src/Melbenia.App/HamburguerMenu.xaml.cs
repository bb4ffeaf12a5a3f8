/*
 * Side-menu page that swaps its detail page when a menu item is chosen, guarding against losing
 * unsaved personal-data edits. A JSON snapshot stored in Application.Current.Properties under
 * "itemOriginal" is compared with Services.Data.datosPersonales. If the two differ, the user is
 * asked whether to leave, and on acceptance the snapshot is restored before navigating.
 * ChangeToPage then either runs the logout flow for item Id 100 or builds the item's TargetType
 * inside a fresh NavigationPage.
 */
using Melbenia.App.Model;
using Melbenia.App.Pages;
using Melbenia.App.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HamburguerMenu : MasterDetailPage
    {
        public HamburguerMenu()
        {
            InitializeComponent();

            MasterPage.ListView.ItemSelected += ListView_ItemSelected;
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as HamburguerMenuMenuItem;
            // Setting SelectedItem to null at the end of this handler raises ItemSelected again
            // with no item; this guard ends that second call.
            if (item == null)
                return;

            if (ChangesToSave())
            {
                 // DisplayAlert yields true for the first button; the ContinueWith callback may
                 // run off the UI thread, so navigation below is marshalled with
                 // BeginInvokeOnMainThread.
                 this.DisplayAlert(Resources_DatosPersonales.msgGuardarCambios.ToLower(), Resources_DatosPersonales.msgSalirSinGuardarCambios.ToLower(), AppResources.msgSi.ToLower(), AppResources.msgNo.ToLower()).ContinueWith((task) =>
                 {
                     if (task.Result)
                     { 
                        try
                        {
                            if (Application.Current.Properties.ContainsKey("itemOriginal") && !String.IsNullOrEmpty(Application.Current.Properties["itemOriginal"].ToString()))
                            {
                                // Discards the edits by replacing the live object with the
                                // snapshot, then stores a fresh snapshot; Remove comes first
                                // because Add throws on an existing key.
                                Services.Data.datosPersonales = JsonConvert.DeserializeObject<DatoPersonal>(Application.Current.Properties["itemOriginal"].ToString());
                                Services.Data.datosPersonales.unSavedChanges = false;
                                Application.Current.Properties.Remove("itemOriginal");
                                Application.Current.Properties.Add("itemOriginal", JsonConvert.SerializeObject(Services.Data.datosPersonales));
                            }                            

                            Device.BeginInvokeOnMainThread(() =>
                            {
                                ChangeToPage(item);
                            });
                        }
                        catch(Exception)
                        {

                        }

                    }
                    else
                    {                         
                        // Declining keeps the current page and edits, with the data still flagged
                        // as unsaved.
                        Services.Data.datosPersonales.unSavedChanges = true;
                    }
                });
            }
            else
            {
                if (Application.Current.Properties.ContainsKey("itemOriginal"))
                {
                    Application.Current.Properties.Remove("itemOriginal");
                }

                ChangeToPage(item);
            }           

            // These run as soon as the alert is shown, not when it is answered, so the menu closes
            // and the selection clears while the question is still open.
            IsPresented = false;

            MasterPage.ListView.SelectedItem = null;
        }

        async void ChangeToPage(HamburguerMenuMenuItem item)
        {
            if (item.Id == 100)
            {
                if (await this.DisplayAlert(Resources_Logout.titleLogout.ToLower(), Resources_Logout.msgLogoutConfirmacion.ToLower(), Resources_Logout.msgLogoutSi.ToLower(), Resources_Logout.msgLogoutNo.ToLower()))
                {
                    
                    Task task = new Task(() =>
                    {
                        Utilities.CleanAppKeys.CleanAll();
                    });

                    task.Start();
                    task.Wait();

                    NavigationPage NavPage = new NavigationPage(new pageIntro());
                    Xamarin.Forms.Application.Current.MainPage = NavPage;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // A missing photo only shows a notice for item Id 0; navigation continues once it
                // is dismissed.
                if (String.IsNullOrEmpty(Services.Data.datosPersonales.Foto) && item.Id == 0)
                {
                    await this.DisplayAlert(Resources_DatosPersonales.msgFotoPerfil, Resources_DatosPersonales.msgFotoUpdate, AppResources.msgVale.ToLower());
                }

                // TargetType needs a public parameterless constructor and must derive from Page,
                // or CreateInstance or the cast throws; because this method is async void, the
                // caller never sees that exception.
                Detail = new NavigationPage((Page)Activator.CreateInstance(item.TargetType))
                {
                    BarBackgroundColor = Color.FromHex("#F3C43C"),
                    BarTextColor = Color.FromHex("#FFF")
                };
            }
        }

        /// <summary>
        /// False when there is no snapshot or it is empty; otherwise true only when
        /// PropertyValueCompare finds the live datosPersonales differs from the deserialized
        /// snapshot.
        /// </summary>
        bool ChangesToSave()
        {
            bool result = false;
            if (Application.Current.Properties.ContainsKey("itemOriginal") && !String.IsNullOrEmpty(Application.Current.Properties["itemOriginal"].ToString()))
            {
                DatoPersonal itemOriginal = JsonConvert.DeserializeObject<DatoPersonal>(Application.Current.Properties["itemOriginal"].ToString());
                if (!Utilities.PropertyValueCompare<DatoPersonal, DatoPersonal>.AreValuesEquals(Services.Data.datosPersonales, itemOriginal))
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
