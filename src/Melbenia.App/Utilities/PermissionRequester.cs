/*
 * Wraps runtime permission and connectivity checks for the app. Storage and Camera first check the
 * current status and prompt the user only when it is not already granted, returning true only for
 * a granted result. CheckConnectivity reports a numeric status code instead of a bool.
 */
using System;
using System.Threading.Tasks;
using Melbenia.App.Services;
using Xamarin.Essentials;

namespace Melbenia.App.Utilities
{
    public class PermissionRequester
    {
        #region Almacenamiento externo
        public static async Task<bool> Storage()
        {
            // En ANDROID 13 o superior no se solicita el permiso de almacenamiento
            if (DeviceInfo.Platform == DevicePlatform.Android && DeviceInfo.Version.Major >= 13)
            {
                // Android 13 and above skip both the storage check and the prompt and report
                // success.
                return true;
            }

            var status = await Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageWrite>();
            }

            return status == PermissionStatus.Granted;
        }
        #endregion

        #region Cámara
        public static async Task<bool> Camera()
        {
            var status = await Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
            if (status != PermissionStatus.Granted)
            {
                status = await Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
            }

            return status == PermissionStatus.Granted;
        }
        #endregion

        #region Conectividad
        public static async Task<int> CheckConnectivity()
        {
            //Compruebo conectividad
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // With internet access the result comes from Data.CheckHealth; -1 means that
                    // call threw, and -2 below means there is no internet access at all.
                    return await Data.CheckHealth();
                }
                catch
                {
                    return -1;
                }
            }

            return -2;
        }
        #endregion
    }
}
