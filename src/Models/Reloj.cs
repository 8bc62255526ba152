/*
 * Describes a named day that holds a list of Hora entries, each with a time text, a subject and a
 * teacher.
 */
using System.Collections.Generic;

namespace MeldeVik.Models
{
    public class Dia
    {
        public string NombreDia { get; set; }
        public List<Hora> HorasMaterias { get; set; }
       
    }

    public class Hora
    {
        public string Horas { get; set; }
        public string Materia { get; set; }
        public string Docente { get; set; }

        /// <summary>
        /// The text is the time and the teacher joined by " | ", and Materia is left out.
        /// </summary>
        public override string ToString()
        {
            return this.Horas + " | " + this.Docente;
        }
    }
}
