using System;
using System.Net.Http;
using System.Text;
using Melbenia.App.Model;
using Newtonsoft.Json;

namespace Melbenia.App.Services
{
    /// <summary>
    /// Usuario de Moodle (cursos PRL) del candidato
    /// </summary>
    public static class MoodleService
    {
        private const string urlMoodleUpdateUser = "https://intranet.example/moodle/app_update_user.php";

        /// <summary>
        /// Copia al usuario de Moodle con el email anterior el email y la contraseña actuales del CV
        /// </summary>
        /// <returns>id del usuario de Moodle, -1 si no se pudo actualizar</returns>
        public static int MoodleUpdateUser(MoodleUser moodleUser)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) })
                {
                    var content = new StringContent(JsonConvert.SerializeObject(moodleUser), Encoding.UTF8, "application/json");
                    var response = client.PostAsync(RestService.UrlServidor(urlMoodleUpdateUser), content).Result;

                    return response.IsSuccessStatusCode ? Convert.ToInt32(response.Content.ReadAsStringAsync().Result) : -1;
                }
            }
            catch
            {
                return -1;
            }
        }
    }
}
