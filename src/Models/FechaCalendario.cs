/*
 * Holds one calendar event read with Newtonsoft.Json. DatosFecha turns its start and end into
 * display text and is excluded from JSON. Month names follow the current culture.
 */
using Newtonsoft.Json;
using System;

namespace MeldeVik.Models
{
    public class FechaCalendario
    {
        public int Id { get; set; }
        public DateTime Fecha { get; set; }
        public DateTime FechaFin { get; set; }
        public string Titulo { get; set; }
        public string Descripción { get; set; }
        public DateTime FechaModificación { get; set; }
        public int Dirigido { get; set; }
        public int Modalidad { get; set; }

        [JsonIgnore]
        public string DatosFecha { 
            get {
                // The dates count as equal only if the time parts match too. A range produces two
                // lines, with the second one starting with "al".
                if (Fecha == FechaFin)
                {
                    return $"{Fecha.ToString("d 'de' MMMM 'de' yyyy")}";
                }
                else
                {
                    return $"{Fecha:d 'de' MMMM 'de' yyyy}\nal {FechaFin:d 'de' MMMM 'de' yyyy}";
                }
            } 
        }
    }
}
