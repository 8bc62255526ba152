using System;

namespace MeldeVik.Models
{
    /// <summary>
    /// One subject of the timetable, with its hours on each weekday ("07:00-08:00", empty when it
    /// has no class that day).
    /// </summary>
    public class Materias
    {
        public String Nombre { get; set; }

        public String Docente { get; set; }

        public String Lunes { get; set; }
        public String Martes { get; set; }
        public String Miercoles { get; set; }
        public String Jueves { get; set; }
        public String Viernes { get; set; }
        public String Sabado { get; set; }
    }
}
