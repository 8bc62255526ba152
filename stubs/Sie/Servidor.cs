// Stand-in for the school's server, which can't be had here: the SIE pages (Latin-1 HTML, data in
// tables and font tags), the students' photos and the school's calendar API, all rendered from the
// data file datos.json. It listens on 127.0.0.1 at the port it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Sie
{
    public class Servidor
    {
        readonly HttpListener listener = new HttpListener();

        public Datos Datos { get; }

        // Each access that the app reports, as it came.
        public List<string> Accesos { get; } = new List<string>();

        public Servidor(int puerto)
        {
            Datos = JsonSerializer.Deserialize<Datos>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "datos.json")));
            listener.Prefixes.Add($"http://127.0.0.1:{puerto}/");
            listener.Start();
            Task.Run(Atender);
        }

        public static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8090;
            new Servidor(puerto);
            Console.WriteLine($"SIE en http://127.0.0.1:{puerto}");
            Task.Delay(-1).Wait();
        }

        async Task Atender()
        {
            while (listener.IsListening)
            {
                HttpListenerContext contexto = await listener.GetContextAsync();
                _ = Task.Run(() => Responder(contexto));
            }
        }

        void Responder(HttpListenerContext contexto)
        {
            HttpListenerRequest peticion = contexto.Request;
            HttpListenerResponse respuesta = contexto.Response;
            string ruta = peticion.Url.AbsolutePath;
            byte[] cuerpo;
            if (ruta == "/cgi-bin/sie.pl")
            {
                respuesta.ContentType = "text/html; charset=ISO-8859-1";
                cuerpo = Encoding.Latin1.GetBytes(Pagina(peticion.QueryString["Opc"], peticion.QueryString["Control"], peticion.QueryString["password"]) + "\n");
            }
            else if (ruta == "/api/calendario")
            {
                respuesta.ContentType = "application/json";
                cuerpo = JsonSerializer.SerializeToUtf8Bytes(Datos.Calendario.OrderBy(e => e.GetProperty("Fecha").GetDateTime()));
            }
            else if (ruta == "/api/accesos" && peticion.HttpMethod == "POST")
            {
                string acceso = new StreamReader(peticion.InputStream).ReadToEnd();
                lock (Accesos)
                {
                    Accesos.Add(acceso);
                }
                Console.WriteLine("Acceso registrado: " + acceso);
                cuerpo = new byte[0];
            }
            else if (ruta.StartsWith("/fotos/AL/") && Datos.Alumnos.Any(a => a.Foto && ruta == $"/fotos/AL/{a.Control.Substring(0, 2)}/{a.Control}.JPG"))
            {
                respuesta.ContentType = "image/jpeg";
                // Every student whose Foto is set is sent this same image, foto.jpg, in place of a
                // photo of their own at that student's path.
                cuerpo = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "foto.jpg"));
            }
            else
            {
                respuesta.StatusCode = 404;
                cuerpo = new byte[0];
            }
            respuesta.OutputStream.Write(cuerpo);
            respuesta.Close();
        }

        // The session's hash, which the frameset hands on as Password= and the pages take as password.
        public static string Hash(Alumno alumno)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(alumno.Control + ":" + alumno.Password))).ToLowerInvariant();
        }

        string Pagina(string opcion, string control, string password)
        {
            Alumno alumno = Datos.Alumnos.FirstOrDefault(a => a.Control == control);
            if (alumno != null && opcion == "MAIN" && alumno.Password == password)
            {
                string sesion = $"Control={alumno.Control}&amp;Password={Hash(alumno)}";
                return Html($"<frameset cols=\"180,*\"><frame name=\"menu\" src=\"sie.pl?Opc=MENU&amp;{sesion}\"><frame name=\"principal\" src=\"sie.pl?Opc=DATOSALU&amp;{sesion}\"></frameset>");
            }
            if (alumno == null || password != Hash(alumno))
            {
                return Html("<body><form action=\"sie.pl\"><input type=\"hidden\" name=\"Opc\" value=\"MAIN\">"
                    + "<font face=\"Arial\">Número de control</font> <input name=\"Control\"> <font face=\"Arial\">Contraseña</font> <input type=\"password\" name=\"password\">"
                    + "<input type=\"submit\" name=\"aceptar\" value=\"ACEPTAR\"></form></body>");
            }
            switch (opcion)
            {
                case "MENU":
                    return Html("<body>" + string.Concat(new[] { "DATOSALU", "KARDEX", "HORARIO", "CALIF" }.Select(o => $"<a href=\"sie.pl?Opc={o}&amp;Control={alumno.Control}&amp;password={password}\" target=\"principal\"><font face=\"Arial\">{o}</font></a><br>")) + "</body>");
                case "DATOSALU":
                    return Tabla(new[] { "DATOS GENERALES" }, alumno.Generales.Select(d => new[] { $"<font face=\"Arial\" size=\"2\"><b>{Texto(d.Dato)}</b></font>", Texto(d.Valor) }), "");
                case "KARDEX":
                    string resumen = FormattableString.Invariant($"<p><font face=\"Arial\" size=\"2\">Avance: {alumno.Avance:0.00} %</font><br>")
                        + (alumno.Promedio.HasValue ? FormattableString.Invariant($"<font face=\"Arial\" size=\"2\">Promedio general: {alumno.Promedio:0.00}</font>") : "") + "</p>";
                    return Tabla(new[] { "Clave", "Materia", "Calif.", "Oport.", "Sem.", "Periodo", "Sem.", "Periodo" },
                        alumno.Kardex.Select(k => new[] { k.Clave, Texto(k.Materia), k.Calificacion, k.Oportunidad.ToString(), k.Semestre1.ToString(), k.Periodo1, k.Semestre2 > 0 ? k.Semestre2.ToString() : "", k.Periodo2 }), resumen);
                case "HORARIO":
                    return Tabla(new[] { "Materia", "Docente", "Lunes", "Martes", "Miércoles", "Jueves", "Viernes", "Sábado" },
                        alumno.Horario.Select(h => new[] { Texto(h.Materia), Texto(h.Docente) }.Concat(h.Horas).ToArray()), "");
                case "CALIF":
                    // Each unit's cell holds its number and its grade, each in a font tag of its own.
                    return Tabla(new[] { "Clave", "Materia", "Unidades", "Promedio" },
                        alumno.Calificaciones.Select(c => new[] { c.Clave, Texto(c.Materia) }
                            .Concat(c.Unidades.Select((u, i) => $"<font size=\"1\">{i + 1}</font><br><font size=\"3\">{u}</font>"))
                            .Append($"<b>{c.Promedio}</b>").ToArray()), "");
                default:
                    return Html("<body><font face=\"Arial\">Opción no válida</font></body>");
            }
        }

        static string Html(string contenido)
        {
            return $"<html><head><title>SIE Estudiantes</title></head>{contenido}</html>";
        }

        static string Tabla(string[] encabezados, IEnumerable<string[]> filas, string pie)
        {
            var html = new StringBuilder("<body><table border=\"1\"><tr>");
            foreach (string encabezado in encabezados)
            {
                html.Append($"<th><font face=\"Arial\" size=\"2\">{encabezado}</font></th>");
            }
            html.Append("</tr>\n");
            foreach (string[] fila in filas)
            {
                html.Append("<tr>" + string.Concat(fila.Select(celda => $"<td>{celda}</td>")) + "</tr>\n");
            }
            return Html(html + "</table>" + pie + "</body>");
        }

        static string Texto(string texto)
        {
            return texto.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }
    }
}
