/*
 * Each menu case logs in fresh, taps the entry by its visible text, and checks that the rendered
 * screen starts with the page title and contains a sample of bound data. The logout test checks
 * that every stored piece of the session is gone and that the app is back on the login page.
 */
using System;
using System.Threading.Tasks;
using MeldeVik.Models.Repository;
using Xamarin.Essentials;
using Xunit;
using static MeldeVik.Tests.Entorno;

namespace MeldeVik.Tests
{
    /// <summary>
    /// The main screen's menu and toolbar, each opening its page with the student's data bound.
    /// </summary>
    public class Pantallas
    {
        [Theory]
        [InlineData("Mis datos", "Mis datos", "CURP | HEGA010305MCHRRNA1")]
        [InlineData("Calificaciones", "Mis calificaciones", "Redes de Computadoras\n1 90 | 2 85 | 3 92 | Promedio 89\nTaller de Base de Datos\n1 78 | 2\n")]
        [InlineData("Horario", "Horario", "-- LUN. --\n07:00-08:00 | MARÍA ELENA CRUZ\nTaller de Base de Datos\n09:00-10:00 | JORGE IBARRA LEÓN\nSistemas Operativos\n11:00-12:00")]
        [InlineData("Horario", "Horario", "-- SÁB. --\n08:00-10:00 | MARÍA ELENA CRUZ\nTaller de Base de Datos")]
        [InlineData("Historial académico", "Historial académico", "■ #FF66BB6A | ACF0901 | Cálculo Diferencial | 95\n")]
        [InlineData("Historial académico", "Historial académico", "■ #FFEF5350 | ACF0902 | Cálculo Integral | 74\n")]
        [InlineData("Calendario", "Calendario escolar", "2 de febrero de 2026 | Inicio de clases Primer día del semestre ENE-JUN 2026.\n16 de marzo de 2026\nal 20 de marzo de 2026 | Semana académica")]
        [InlineData("Calendario", "Calendario escolar", "1 de mayo de 2026 | Día del Trabajo")]
        [InlineData("Acerca de...", "Instituto Ejemplo", "TALROLIO Escolares\nAplicación Móvil")]
        public void CadaEntradaAbreSuPagina(string entrada, string titulo, string muestra)
        {
            IngresarBien();
            Assert.True(Telefono.Pantalla.Tocar(Pantalla, entrada));
            // Newlines are normalized so the "\n" samples match on any OS. The extra trailing "\n"
            // lets a sample that ends a line also match the last line of the screen.
            string texto = Texto.Replace(Environment.NewLine, "\n") + "\n";
            Assert.StartsWith($"==== {titulo} ====", texto);
            // For example, "1 78 | 2\n" expects unit 2 to be shown with no grade and no Promedio
            // line after it.
            Assert.Contains(muestra, texto);
        }

        [Fact]
        public async Task CerrarSesionOlvidaLaSesionYVuelveAlLogin()
        {
            IngresarBien();
            Telefono.Pantalla.Tocar(Pantalla, "Cerrar sesión");
            // The check runs right after the tap, so the switch back to the login page must happen
            // without any waiting.
            Assert.IsType<MainPage>(Pantalla);
            Assert.False(Preferences.ContainsKey("NumCtrl"));
            Assert.Null(await SecureStorage.GetAsync("Password"));
            Assert.False(AlumnosRepository.DataExists);
            // The calendar file goes along with the preference, the password and the saved
            // student.
            Assert.False(System.IO.File.Exists(Documentos + "calendario.json"));
        }
    }
}
