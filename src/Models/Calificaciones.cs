/*
 * Holds one subject's grade record: a key, the subject name, an average kept as text, and an
 * observable list of Unidad entries with one grade text and number each. Because the average is a
 * string, TienePromedio only checks whether that text is null or empty.
 */
using System;
using System.Collections.ObjectModel;

namespace MeldeVik.Models
{
    public class Calificaciones
    {
        public int Id { get; set; }

        public String Clave { get; set; }

        public String Materia { get; set; }

        public String Promedio { get; set; }

        public ObservableCollection<Unidad> Unidades { get; set; }

        public int UsuarioId { get; set; }

        public bool TienePromedio { get {
                if (String.IsNullOrEmpty(this.Promedio))
                {
                    return false;
                }
                return true;
            }
        }
    }

    public class Unidad
    {
        public int Id { get; set; }

        public String Calificacion { get; set; }

        public String Numero { get; set; }

        public int CalificacionesId { get; set; }
    }
}
