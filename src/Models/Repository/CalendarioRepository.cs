using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace MeldeVik.Models.Repository
{
    /// <summary>
    /// The school calendar, from the school's own API, kept on the phone as JSON.
    /// </summary>
    public class CalendarioRepository
    {
        // The same path CerrarSesion deletes.
        static string Archivo => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "calendario.json";

        static string Api => Cliente.Servidor + "/api/";

        public async Task<List<FechaCalendario>> DescargarFechas()
        {
            HttpClient httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(25)
            };
            string json = await httpClient.GetStringAsync(Api + "calendario");
            List<FechaCalendario> fechas = JsonConvert.DeserializeObject<List<FechaCalendario>>(json);
            File.WriteAllText(Archivo, json);
            return fechas;
        }

        public static List<FechaCalendario> Load()
        {
            return JsonConvert.DeserializeObject<List<FechaCalendario>>(File.ReadAllText(Archivo));
        }

        /// <summary>
        /// Reports the student's access to the school without waiting for it, so a failure goes
        /// unnoticed.
        /// </summary>
        public void RegistrarAcceso(Usuario alumno)
        {
            HttpClient httpClient = new HttpClient
            {
                Timeout = TimeSpan.FromSeconds(25)
            };
            string acceso = JsonConvert.SerializeObject(new { alumno.ClaveUsuario, alumno.Carrera, Fecha = DateTime.Now });
            _ = httpClient.PostAsync(Api + "accesos", new StringContent(acceso, Encoding.UTF8, "application/json"));
        }
    }
}
