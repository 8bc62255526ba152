/*
 * The parsing rules for the server's pages are checked on the student object that the app holds
 * after login: general data, kardex rows, progress, average, timetable and unit grades. A
 * first-semester student checks the empty cases. The last test breaks the stored password on the
 * server and checks that a failed download leaves the saved file unchanged.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MeldeVik.Models;
using MeldeVik.Models.Repository;
using MeldeVik.ViewModels;
using Xunit;
using static MeldeVik.Tests.Entorno;

namespace MeldeVik.Tests
{
    /// <summary>
    /// The rules the jobs rest on: each SIE page read into the student, and what a failed download
    /// leaves.
    /// </summary>
    public class Reglas
    {
        [Fact]
        public void CadaPaginaDelSieLlenaAlAlumno()
        {
            IngresarBien();
            Usuario alumno = App.AlumnoData.Alumno;

            // Index 6 is the seventh and last general data item.
            Assert.Equal(7, alumno.DatosGenerales.Count);
            Assert.Equal("Correo electrónico", alumno.DatosGenerales[6].Dato);

            Calificacion segunda = alumno.Kardex[2];
            // Comparing arrays reports every field of the row in a single failure message.
            Assert.Equal(new object[] { "ACF0902", "Cálculo Integral", "74", 2, 2, "ENE-JUN 2020", 3, "AGO-DIC 2020" },
                new object[] { segunda.Clave, segunda.Materia, segunda.Promedio, segunda.Oportunidad, segunda.Semestre1, segunda.Periodo1, segunda.Semestre2, segunda.Periodo2 });
            Assert.Equal(0, alumno.Kardex[0].Semestre2);
            // Exact float comparison works here because 45.5 and 89.25 are exactly representable
            // in binary.
            Assert.Equal(45.5f, alumno.Avance);
            Assert.Equal(89.25f, alumno.Promedio);

            Materias taller = alumno.Horario[1];
            // An empty Viernes means this subject has no class on Friday.
            Assert.Equal(new[] { "Taller de Base de Datos", "MARÍA ELENA CRUZ", "07:00-08:00", "09:00-10:00", "07:00-08:00", "09:00-10:00", "", "08:00-10:00" },
                new[] { taller.Nombre, taller.Docente, taller.Lunes, taller.Martes, taller.Miercoles, taller.Jueves, taller.Viernes, taller.Sabado });

            Assert.Equal(new[] { "1:90", "2:85", "3:92" }, alumno.Calificaciones[0].Unidades.Select(u => u.Numero + ":" + u.Calificacion));
            Assert.Equal("89", alumno.Calificaciones[0].Promedio);
            // "2:" is a unit with an empty grade, and with it the subject has no average.
            Assert.Equal(new[] { "1:78", "2:" }, alumno.Calificaciones[1].Unidades.Select(u => u.Numero + ":" + u.Calificacion));
            Assert.False(alumno.Calificaciones[1].TienePromedio);
        }

        [Fact]
        public void UnPrimerSemestreSinKardexNiPromedioNiFoto()
        {
            Ingresar("20B017", "luna2020");
            // Both conditions are needed: the new student in memory and the saved file.
            Esperar(() => App.AlumnoData.Alumno?.ClaveUsuario == "20B017" && AlumnosRepository.DataExists);
            Usuario alumno = AlumnosRepository.Load();
            Assert.Empty(alumno.Kardex);
            Assert.Null(alumno.Promedio);
            Assert.False(alumno.TieneFoto);

            // Only the weekdays with classes get a tab.
            var escolares = new EscolaresViewModel();
            escolares.LlenarHorario();
            // A timetable with classes only on Tuesday and Thursday yields exactly those two tabs,
            // in weekday order.
            Assert.Equal(new[] { "MAR.", "JUE." }, escolares.Horario.Select(d => d.NombreDia));
        }

        [Fact]
        public async Task UnaSesionVencidaNoTocaLosDatosGuardados()
        {
            IngresarBien();
            string guardado = File.ReadAllText(Documentos + "alumno.json");
            // Changing the password on the server makes the stored credentials fail on the next
            // download.
            Alumno("19A001").Password = "cambiada";
            try
            {
                await Cliente.DescargarDatos();
                Assert.True(Avisado("El SIE no respondió con los datos esperados, intente más tarde."));
                // The saved file must be byte for byte what it was before the failed download.
                Assert.Equal(guardado, File.ReadAllText(Documentos + "alumno.json"));
            }
            finally
            {
                // The server is shared by all tests, so the password is restored even when an
                // assert fails.
                Alumno("19A001").Password = "halcon2019";
            }
        }
    }
}
