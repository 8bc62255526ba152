/*
 * These tests follow the app's start-up, login and download jobs end to end against the shared
 * server. Each test sets up its network through TELEFONO_RED and its stored state through Limpiar
 * or a login, builds a new App, and checks the page shown, the stored session and the saved files.
 * Changes to the server's data are made inside try blocks and undone in finally, because later
 * tests read the same server data.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MeldeVik.Models.Repository;
using MeldeVik.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static MeldeVik.Tests.Entorno;

namespace MeldeVik.Tests
{
    /// <summary>
    /// The jobs that start the app, log in and download the student's data.
    /// </summary>
    public class Trabajos
    {
        [Fact]
        public void PrimerInicioMuestraElLogin()
        {
            Limpiar();
            new App();
            // IsType checks the exact type, so a NavigationPage wrapping the login page would
            // fail.
            Assert.IsType<MainPage>(Pantalla);
        }

        [Fact]
        public async Task IngresoCorrectoAbreLaPantallaPrincipalYGuardaLaSesion()
        {
            IngresarBien();
            Assert.IsType<NavigationPage>(Pantalla);
            Assert.Contains("ANA SOFÍA HERNÁNDEZ GARCÍA", Texto);
            Assert.Contains("INGENIERÍA EN SISTEMAS COMPUTACIONALES", Texto);
            Assert.Contains("45.50% de avance en la carrera", Texto);
            Assert.Contains("Promedio: 89.25", Texto);
            // The photo shows up as its path in the rendered text.
            Assert.Contains("fotos/AL/19/19A001.JPG", Texto);
            Assert.True(App.AlumnoData.Alumno.TieneFoto);

            Assert.True(Preferences.ContainsKey("NumCtrl"));
            Assert.Equal("halcon2019", await SecureStorage.GetAsync("Password"));
            // Actualizacion must have been stored within the last minute, which shows that this
            // login wrote it.
            Assert.True(DateTime.Now - Preferences.Get("Actualizacion", DateTime.MinValue) < TimeSpan.FromMinutes(1));
            Assert.True(AlumnosRepository.DataExists);
            Assert.Equal(3, CalendarioRepository.Load().Count);
            // The server's access log can be filled after the screen changes, so the test waits
            // for it.
            Esperar(() => Servidor.Accesos.Exists(a => a.Contains("19A001")));
        }

        [Fact]
        public void ClaveIncorrectaYFaltaDeRedDanSuAviso()
        {
            Ingresar("19A001", "otra");
            Esperar(() => Avisado("La clave o contraseña ingresada no son correctas."));

            Environment.SetEnvironmentVariable("TELEFONO_RED", "ninguna");
            // The failed login leaves the typed fields on the page, so tapping "Ingresar" again
            // retries with the same data.
            Telefono.Pantalla.Tocar(Pantalla, "Ingresar");
            Esperar(() => Avisado("No cuentas con conexión a Internet"));

            Assert.IsType<MainPage>(Pantalla);
            Assert.False(Preferences.ContainsKey("NumCtrl"));
            // Neither failure may leave a session or saved data behind.
            Assert.False(AlumnosRepository.DataExists);
        }

        [Fact]
        public void InicioPosteriorAbreLosArchivosGuardadosYActualizaEnWiFi()
        {
            IngresarBien();
            var dato = Alumno("19A001").Generales[0];
            try
            {
                dato.Valor = "ANA SOFÍA HERNÁNDEZ DE LA O";

                // Mobile data: the saved files, no download.
                Environment.SetEnvironmentVariable("TELEFONO_RED", "datos");
                // Seven hours back is past the 6-hour limit, so only the mobile-data network holds
                // back a download.
                Preferences.Set("Actualizacion", DateTime.Now.AddHours(-7));
                new App();
                Assert.IsType<MainView>(Telefono.Pantalla.Actual(Pantalla));
                // The old name shows that the screen came from the saved file and not from the
                // changed server.
                Assert.Contains("ANA SOFÍA HERNÁNDEZ GARCÍA", Texto);
                Assert.Contains("Semana académica", CalendarioRepository.Load()[1].Titulo);

                // Wi-Fi and the last update over 6 hours ago: the data refresh in the background.
                Environment.SetEnvironmentVariable("TELEFONO_RED", null);
                new App();
                Assert.IsType<MainView>(Telefono.Pantalla.Actual(Pantalla));
                // The refresh runs in the background, so the test waits until the saved file has
                // the server's new name.
                Esperar(() => AlumnosRepository.Load().Nombre == "ANA SOFÍA HERNÁNDEZ DE LA O");
                Assert.True(DateTime.Now - Preferences.Get("Actualizacion", DateTime.MinValue) < TimeSpan.FromMinutes(1));

                // Stored credentials without the saved student: the login page.
                File.Delete(Documentos + "alumno.json");
                new App();
                // Stored credentials alone are not enough for the main screen when the saved
                // student file is missing.
                Assert.IsType<MainPage>(Pantalla);
            }
            finally
            {
                dato.Valor = "ANA SOFÍA HERNÁNDEZ GARCÍA";
            }
        }

        [Fact]
        public void ActualizarMuestraLosDatosCambiadosEnLaPaginaAbierta()
        {
            IngresarBien();
            Telefono.Pantalla.Tocar(Pantalla, "Historial académico");
            var fila = Alumno("19A001").Kardex[0];
            var dato = Alumno("19A001").Generales[0];
            try
            {
                fila.Calificacion = "97";
                dato.Valor = "ANA SOFÍA HERNÁNDEZ DE LA O";
                // Going back to the main screen puts the "Actualizar" toolbar item in reach.
                Pantalla.Navigation.PopAsync(false);
                Telefono.Pantalla.Tocar(Pantalla, "Actualizar");
                Esperar(() => Avisado("Datos actualizados"));
                Assert.True(Avisado("Actualizando datos, por favor espere..."));
                Assert.Contains("ANA SOFÍA HERNÁNDEZ DE LA O", Texto);
                Telefono.Pantalla.Tocar(Pantalla, "Historial académico");
                // The kardex page is opened again after the refresh, so it shows the new grade.
                Assert.Contains("ACF0901 | Cálculo Diferencial | 97", Texto);
                Assert.Equal("97", AlumnosRepository.Load().Kardex[0].Promedio);

                // Without network the refresh fails with its toast, and is not told as done.
                Environment.SetEnvironmentVariable("TELEFONO_RED", "ninguna");
                Pantalla.Navigation.PopAsync(false);
                Telefono.Pantalla.Tocar(Pantalla, "Actualizar");
                Esperar(() => Avisado("No cuentas con conexión a Internet"));
                // The pause gives a late "Datos actualizados" toast time to arrive before the
                // count is checked.
                Thread.Sleep(200);
                // Exactly one "Datos actualizados" must exist, the one from the first refresh.
                Assert.Single(Telefono.Plataforma.Aviso.Mensajes, "Datos actualizados");
            }
            finally
            {
                // The row and the name are restored to the values that the other tests expect.
                fila.Calificacion = "95";
                dato.Valor = "ANA SOFÍA HERNÁNDEZ GARCÍA";
            }
        }
    }
}
