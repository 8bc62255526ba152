/*
 * Fetches pages from the school server and refreshes the stored student data. DescargarDatos runs
 * the App.AlumnoData downloads in a fixed order, checks the photo URL with CheckURL, loads the
 * calendar and records the access before saving. DescargarDatosBackground starts that sequence on
 * the thread pool without waiting for it. GetHTMLAsync and GetHTMLAsync2 build the URL from the
 * server's CGI path, decode the reply as ISO-8859-1 and then decode HTML entities; only the first
 * one strips font tags. Both throw when there is no Internet access but return an empty string on
 * any other failure.
 */
using HtmlAgilityPack;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MeldeVik.Models.Repository;
using Xamarin.Essentials;

namespace MeldeVik.Models
{
    public static class Cliente
    {
        /// <summary>
        /// The school server's address, from the setting SIE_SERVIDOR; the production one by default.
        /// </summary>
        public static string Servidor => (Environment.GetEnvironmentVariable("SIE_SERVIDOR") ?? "https://servicios.escuela.example").TrimEnd('/');
        /// <summary>
        /// Every page request starts from this prefix, so callers pass only the query text that
        /// follows the question mark.
        /// </summary>
        static string ruta1 => Servidor + "/cgi-bin/sie.pl?";
        /// <summary>
        /// The order matters: the photo URL needs ClaveUsuario. A failure at any step skips Save,
        /// so the stored data stays as it was. The error is only shown as a toast, and the result
        /// is false.
        /// </summary>
        public async static Task<bool> DescargarDatos()
        {
            // Without loaded student data nothing is fetched, and the result is false.
            if (App.AlumnoData != null)
            {
                try
                {
                    await App.AlumnoData.DescargarDatosGeneralesAsync();
                    await App.AlumnoData.DescargarKardexAsync();
                    await App.AlumnoData.DescargarHorarioAsync();
                    await App.AlumnoData.DescargarCalificacionesAsync();
                    // Status codes other than success give false, but a network error or timeout
                    // inside CheckURL throws into the catch below and stops the whole refresh.
                    App.AlumnoData.Alumno.TieneFoto = await CheckURL(App.AlumnoData.Alumno.Ruta);
                    App.AlumnoData.Alumno.IsLogin = true;

                    var calendarioRepository = new CalendarioRepository();
                    App.Calendario = await calendarioRepository.DescargarFechas();

                    calendarioRepository.RegistrarAcceso(App.AlumnoData.Alumno);

                    App.AlumnoData.Save();
                    return true;
                }
                catch (Exception ex)
                {
                    App.Toast.Show(ex.Message);
                }
            }
            return false;
        }

        public static void DescargarDatosBackground()
        {
            // The task is discarded, so callers cannot await it. DescargarDatos catches exceptions
            // from the download steps itself, so those do not fault this task.
            Task.Run(async () =>
            {
                await DescargarDatos();
            });
        }

        public static async Task<string> GetHTMLAsync(String path)
        {
            // Connectivity is checked before any request. With no Internet the caller gets an
            // exception instead of the empty string used for other failures.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    // A new client with a 25-second timeout is created on every call. A timeout
                    // throws inside the try and ends in the empty string.
                    HttpClient httpClient = new HttpClient
                    {
                        Timeout = TimeSpan.FromSeconds(25)
                    };

                    Uri uri = new Uri(ruta1 + path);
                    byte[] response = await httpClient.GetByteArrayAsync(uri);
                    // Decodes every byte except the last one. An empty reply gives a count of -1,
                    // which makes GetString throw, and that also ends in the empty string.
                    string contents = Encoding.GetEncoding("ISO-8859-1").GetString(response, 0, response.Length - 1);
                    // Opening and closing font tags are removed in any letter case and with any
                    // attributes before entities are decoded, so "<FONT color=x>8</font>" becomes
                    // "8", while an encoded "&lt;font&gt;" survives as literal text.
                    contents = WebUtility.HtmlDecode(Regex.Replace(contents, @"(<font[^>]*>|</font>)", string.Empty, RegexOptions.IgnoreCase));
                    return contents;
                }
                catch (Exception)
                {
                }
                return String.Empty;
            }
            else
            {
                throw new InvalidOperationException("No cuentas con conexión a Internet");
            }
        }

        public static async Task<string> GetHTMLAsync2(String path)
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    HttpClient httpClient = new HttpClient
                    {
                        Timeout = TimeSpan.FromSeconds(25)
                    };

                    Uri uri = new Uri(ruta1 + path);
                    byte[] response = await httpClient.GetByteArrayAsync(uri);
                    string contents = Encoding.GetEncoding("ISO-8859-1").GetString(response, 0, response.Length - 1);
                    // Same steps as GetHTMLAsync, except that font tags are kept in the result.
                    contents = WebUtility.HtmlDecode(contents);
                    return contents;
                }
                catch (Exception)
                {
                }
                return String.Empty;
            }
            else
            {
                throw new InvalidOperationException("No cuentas con conexión a Internet");
            }
        }

        /// <summary>
        /// Unlike the page fetches, being offline returns false here instead of throwing.
        /// Exceptions raised by the request itself are not caught.
        /// </summary>
        public async static Task<bool> CheckURL(string ruta)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return false;
            }
            HttpClient httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(25)
            };
            var response = await httpClient.GetAsync(ruta);
            return response.IsSuccessStatusCode;
        }
    }
}
