/*
 * A shared test environment that every test class reaches through a static import. The static
 * constructor runs once, on first use, and gives the run its own HOME folder, a server on a free
 * loopback port, SIE_SERVIDOR pointing at that server, and a prepared platform. Each test then
 * starts from Limpiar, Ingresar or IngresarBien, reads the screen through Pantalla and Texto, and
 * waits on background work with Esperar. Parallel runs are turned off because all tests share
 * these environment variables, files, the server and the toast list.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MeldeVik.Views;
using Telefono;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MeldeVik.Tests
{
    /// <summary>
    /// One phone for every test: its home in a folder of its own, stubs/Sie on a free loopback port
    /// and SIE_SERVIDOR pointing at it.
    /// </summary>
    public static class Entorno
    {
        public static readonly global::Sie.Servidor Servidor;
        public static readonly string Documentos;

        static Entorno()
        {
            // Adding the process id keeps two concurrent test runs on one machine from sharing the
            // stored files.
            string home = Path.Combine(Path.GetTempPath(), "meldevik-pruebas-" + Environment.ProcessId);
            // HOME must be set before any GetFolderPath call, because the Essentials storage
            // builds its $HOME/.meldevik paths from UserProfile.
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Documentos = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            // Binding to port 0 makes the operating system pick a free port, and the listener is
            // stopped so the server can bind to that port.
            var libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            Servidor = new global::Sie.Servidor(puerto);
            Environment.SetEnvironmentVariable("SIE_SERVIDOR", $"http://127.0.0.1:{puerto}");
            // The platform is prepared once, before any App is built, just as the phone's Main
            // does it.
            Plataforma.Preparar();
        }

        /// <summary>
        /// A phone with nothing stored, on Wi-Fi.
        /// </summary>
        public static void Limpiar()
        {
            // A null value removes the variable, so Connectivity falls back to "wifi".
            Environment.SetEnvironmentVariable("TELEFONO_RED", null);
            string almacen = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".meldevik");
            if (Directory.Exists(almacen))
            {
                // The recursive delete clears both the preferencias and seguro folders, and
                // Almacen creates them again when they are next used.
                Directory.Delete(almacen, true);
            }
            File.Delete(Documentos + "alumno.json");
            File.Delete(Documentos + "calendario.json");
            lock (Plataforma.Aviso.Mensajes)
            {
                Plataforma.Aviso.Mensajes.Clear();
            }
        }

        public static Page Pantalla => Application.Current.MainPage;

        public static string Texto => Telefono.Pantalla.Texto(Pantalla);

        public static bool Avisado(string mensaje)
        {
            lock (Plataforma.Aviso.Mensajes)
            {
                return Plataforma.Aviso.Mensajes.Contains(mensaje);
            }
        }

        /// <summary>
        /// The condition is polled up to 200 times, 50 ms apart, which is about 10 seconds. The
        /// final assert fails the test on a timeout.
        /// </summary>
        public static void Esperar(Func<bool> condicion)
        {
            for (int i = 0; i < 200 && !condicion(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condicion());
        }

        /// <summary>
        /// A first start, and the student's control number and password typed on the login page.
        /// </summary>
        public static void Ingresar(string control, string password)
        {
            Limpiar();
            // The new App becomes Application.Current, and with nothing stored it should show the
            // login page.
            new App();
            Telefono.Pantalla.Escribir(Pantalla, "Número de control", control);
            Telefono.Pantalla.Escribir(Pantalla, "Clave de acceso", password);
            Telefono.Pantalla.Tocar(Pantalla, "Ingresar");
        }

        public static void IngresarBien()
        {
            Ingresar("19A001", "halcon2019");
            // Login finishes asynchronously, so the test waits until the current page is MainView.
            Esperar(() => Telefono.Pantalla.Actual(Pantalla) is MainView);
        }

        /// <summary>
        /// First throws if the server's data has no student with that control number.
        /// </summary>
        public static global::Sie.Alumno Alumno(string control) => Servidor.Datos.Alumnos.First(a => a.Control == control);
    }
}
