using HtmlAgilityPack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MeldeVik.Models.Repository
{
    /// <summary>
    /// The logged-in student: the SIE session, each page downloaded into the Alumno, and the record
    /// kept on the phone as JSON.
    /// </summary>
    public class AlumnosRepository
    {
        // The same path CerrarSesion deletes.
        static string Archivo => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "alumno.json";

        public Usuario Alumno { get; set; }

        public bool TieneWiFi => Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi);

        public static bool DataExists => File.Exists(Archivo);

        public static Usuario Load()
        {
            return JsonConvert.DeserializeObject<Usuario>(File.ReadAllText(Archivo));
        }

        public void Save()
        {
            File.WriteAllText(Archivo, JsonConvert.SerializeObject(Alumno));
        }

        /// <summary>
        /// A right pair answers with the frameset, whose frame addresses carry the session's hash as
        /// Password=; a wrong one answers with the login page again.
        /// </summary>
        public async Task<bool> ConectarAlumnoAsync(string control, string password)
        {
            string html = await Cliente.GetHTMLAsync($"Opc=MAIN&Control={Uri.EscapeDataString(control ?? "")}&password={Uri.EscapeDataString(password ?? "")}&aceptar=ACEPTAR");
            Match hash = Regex.Match(html, "Password=([^&\"'>\\s]+)");
            if (!hash.Success)
            {
                return false;
            }
            Alumno = new Usuario
            {
                ClaveUsuario = control,
                Password = password,
                Hash = hash.Groups[1].Value
            };
            return true;
        }

        public async Task DescargarDatosGeneralesAsync()
        {
            var datos = Filas(await Cliente.GetHTMLAsync(Pagina("DATOSALU")), 2).Select(td => new DatosGenerales
            {
                Dato = Texto(td[0]),
                Valor = Texto(td[1])
            });
            Alumno.DatosGenerales = await Llenar(Alumno.DatosGenerales, datos);
        }

        /// <summary>
        /// Rows of key, subject, grade, opportunity and two semester and period pairs, then the
        /// career progress in % and the overall average.
        /// </summary>
        public async Task DescargarKardexAsync()
        {
            string html = await Cliente.GetHTMLAsync(Pagina("KARDEX"));
            var kardex = Filas(html, 8).Select(td => new Calificacion
            {
                Clave = Texto(td[0]),
                Materia = Texto(td[1]),
                Promedio = Texto(td[2]),
                Oportunidad = Entero(td[3]),
                Semestre1 = Entero(td[4]),
                Periodo1 = Texto(td[5]),
                Semestre2 = Entero(td[6]),
                Periodo2 = Texto(td[7])
            });
            Alumno.Kardex = await Llenar(Alumno.Kardex, kardex);
            Alumno.Avance = Numero(html, "Avance") ?? 0;
            Alumno.Promedio = Numero(html, "Promedio general");
        }

        /// <summary>
        /// Rows of subject, teacher and its hours from Monday to Saturday.
        /// </summary>
        public async Task DescargarHorarioAsync()
        {
            var horario = Filas(await Cliente.GetHTMLAsync(Pagina("HORARIO")), 8).Select(td => new Materias
            {
                Nombre = Texto(td[0]),
                Docente = Texto(td[1]),
                Lunes = Texto(td[2]),
                Martes = Texto(td[3]),
                Miercoles = Texto(td[4]),
                Jueves = Texto(td[5]),
                Viernes = Texto(td[6]),
                Sabado = Texto(td[7])
            });
            Alumno.Horario = await Llenar(Alumno.Horario, horario);
        }

        /// <summary>
        /// Rows of key, subject, a cell per unit and the average. A unit's cell holds its number and
        /// its grade in two font tags, so this page is read with them.
        /// </summary>
        public async Task DescargarCalificacionesAsync()
        {
            var calificaciones = Filas(await Cliente.GetHTMLAsync2(Pagina("CALIF")), 3).Select(td => new Calificaciones
            {
                Clave = Texto(td[0]),
                Materia = Texto(td[1]),
                Unidades = new ObservableCollection<Unidad>(td.Skip(2).Take(td.Count - 3).Select(celda => celda.Elements("font").ToList()).Select(font => new Unidad
                {
                    Numero = Texto(font[0]),
                    Calificacion = Texto(font[1])
                })),
                Promedio = Texto(td[td.Count - 1])
            });
            Alumno.Calificaciones = await Llenar(Alumno.Calificaciones, calificaciones);
        }

        string Pagina(string opcion)
        {
            return $"Opc={opcion}&Control={Uri.EscapeDataString(Alumno.ClaveUsuario)}&password={Alumno.Hash}";
        }

        /// <summary>
        /// The cells of each row of the page's table, the one with a header. A page without it, as
        /// the login page that an ended session gets or the empty text of a failed download, throws,
        /// so that nothing is saved.
        /// </summary>
        static List<List<HtmlNode>> Filas(string html, int celdas)
        {
            var documento = new HtmlDocument();
            documento.LoadHtml(html);
            HtmlNode tabla = documento.DocumentNode.SelectSingleNode("//table[.//th]");
            if (tabla == null)
            {
                throw new InvalidOperationException("El SIE no respondió con los datos esperados, intente más tarde.");
            }
            return tabla.Descendants("tr").Select(tr => tr.Elements("td").ToList()).Where(td => td.Count >= celdas).ToList();
        }

        static string Texto(HtmlNode nodo)
        {
            return nodo.InnerText.Trim();
        }

        static int Entero(HtmlNode nodo)
        {
            return int.TryParse(Texto(nodo), out int valor) ? valor : 0;
        }

        // The figure after a label such as "Avance: 45.50 %".
        static float? Numero(string html, string etiqueta)
        {
            Match numero = Regex.Match(html, etiqueta + @"\W*([0-9]+(\.[0-9]+)?)", RegexOptions.IgnoreCase);
            return numero.Success ? float.Parse(numero.Groups[1].Value, CultureInfo.InvariantCulture) : (float?)null;
        }

        /// <summary>
        /// Refills the collection that the pages already show, on the main thread, so that a refresh
        /// appears on them.
        /// </summary>
        static async Task<ObservableCollection<T>> Llenar<T>(ObservableCollection<T> coleccion, IEnumerable<T> elementos)
        {
            List<T> nuevos = elementos.ToList();
            coleccion = coleccion ?? new ObservableCollection<T>();
            await Device.InvokeOnMainThreadAsync(() =>
            {
                coleccion.Clear();
                foreach (T elemento in nuevos)
                {
                    coleccion.Add(elemento);
                }
            });
            return coleccion;
        }
    }
}
