using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Melbenia.App.Services;
using Xamarin.Forms;

namespace Melbenia.App.Utilities
{
    /// <summary>
    /// Descarga ficheros de la intranet a la carpeta de la app y los abre con el visor del dispositivo
    /// </summary>
    public class DownloadPdf
    {
        private const string urlFicheros = "https://intranet.example/trabajadores/";

        public string _fileNameDefault = "fichero.pdf";

        /// <summary>
        /// Descarga la url (o el nombre de un fichero de la intranet) en la carpeta cache
        /// </summary>
        /// <returns>ruta local del fichero; null si no se pudo descargar; "AccessDenied" si el servidor no lo permite</returns>
        public async Task<string> SaveFile(string url, string fileName)
        {
            try
            {
                if (!Uri.TryCreate(url, UriKind.Absolute, out _))
                    url = RestService.UrlServidor(urlFicheros) + url;

                using (var client = new HttpClient())
                {
                    var response = await client.GetAsync(url);
                    if (response.StatusCode == HttpStatusCode.Forbidden)
                        return "AccessDenied";
                    if (!response.IsSuccessStatusCode)
                        return null;

                    var path = Path.Combine(DependencyService.Get<IFileService>().GetStorageFolderPath("cache"), string.IsNullOrEmpty(fileName) ? _fileNameDefault : fileName);
                    File.WriteAllBytes(path, await response.Content.ReadAsByteArrayAsync());
                    return path;
                }
            }
            catch
            {
                return null;
            }
        }

        public void OpenDownloadFile(string path)
        {
            DependencyService.Get<IFileViewerService>().ShowPDFTXTFromLocal(path);
        }

        public async Task RemoveFile(string folder, string fileName)
        {
            var path = Path.Combine(DependencyService.Get<IFileService>().GetStorageFolderPath(folder), fileName);
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
