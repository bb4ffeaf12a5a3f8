/*
 * Saves the shared experience list for the running app's office and CV through
 * Data.SaveExperiencia and shows an error alert when that fails.
 */
using Melbenia.App.Resources;
using System;
using Xamarin.Forms;

namespace Melbenia.App.Services
{
    public class ExperienciaService
    {
        private async System.Threading.Tasks.Task EventSave()
        {
            // If the running Application is not an App, the cast yields null, reading sede throws
            // inside the try, and the catch shows the alert.
            var _currentApp = Application.Current as App;
            int result;
            try
            {
                result = await Data.SaveExperiencia(_currentApp.sede, _currentApp.idCV);
            }
            catch
            {
                result = -1;
                await DisplayAlert(AppResources.msgError, AppResources.msgErrorGeneralExperiencia, AppResources.msgVale);
                return;
            }
            // Data.SaveExperiencia already turns its own exceptions into -1, so this negative
            // check is the usual failure path; it shows a try-again button.
            if (result < 0)
            {
                await DisplayAlert(AppResources.msgError, AppResources.msgErrorGeneralExperiencia, AppResources.msgTryAgain);
            }
        }

        private System.Threading.Tasks.Task DisplayAlert(string msgError, string msgErrorGeneralExperiencia, string msgVale)
        {
            return Application.Current.MainPage.DisplayAlert(msgError, msgErrorGeneralExperiencia, msgVale);
        }
    }
}
