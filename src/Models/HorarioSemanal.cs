/*
 * Groups a day number, an integer Nombre and the Materias entries for that day.
 */
using System.Collections.Generic;

namespace MeldeVik.Models
{
    public class HorarioSemanal
    {
        public int Dia { get; set; }

        public int Nombre { get; set; }

        public IEnumerable<Materias> Materias { get; set; }
    }
}
