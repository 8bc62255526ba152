// The stand-in server's data, read from datos.json.
using System.Collections.Generic;
using System.Text.Json;

namespace Sie
{
    public class Datos
    {
        public List<Alumno> Alumnos { get; set; }
        // The calendar's events, served as they stand, under the field names the app reads.
        public List<JsonElement> Calendario { get; set; }
    }

    public class Alumno
    {
        public string Control { get; set; }
        public string Password { get; set; }
        public bool Foto { get; set; }
        public List<DatoGeneral> Generales { get; set; }
        public List<FilaKardex> Kardex { get; set; }
        public float Avance { get; set; }
        public float? Promedio { get; set; }
        public List<Clase> Horario { get; set; }
        public List<Curso> Calificaciones { get; set; }
    }

    public class DatoGeneral
    {
        public string Dato { get; set; }
        public string Valor { get; set; }
    }

    // A transcript row.
    public class FilaKardex
    {
        public string Clave { get; set; }
        public string Materia { get; set; }
        public string Calificacion { get; set; }
        public int Oportunidad { get; set; }
        public int Semestre1 { get; set; }
        public string Periodo1 { get; set; }
        public int Semestre2 { get; set; }
        public string Periodo2 { get; set; }
    }

    // A subject of the timetable; Horas holds Monday to Saturday, empty where it has no class.
    public class Clase
    {
        public string Materia { get; set; }
        public string Docente { get; set; }
        public string[] Horas { get; set; }
    }

    // A subject of the current term with its unit grades.
    public class Curso
    {
        public string Clave { get; set; }
        public string Materia { get; set; }
        public List<string> Unidades { get; set; }
        public string Promedio { get; set; }
    }
}
