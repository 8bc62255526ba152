/*
 * Models a student as Usuario, with observable collections for the schedule, current grades,
 * general Dato/Valor pairs and transcript entries, plus progress figures. The JsonIgnore
 * properties are computed from stored ones. Nombre comes from the first general entry, Carrera
 * from the entry whose Dato is "Carrera", Ruta from ClaveUsuario, and the progress fractions from
 * Avance and Promedio.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MeldeVik.Models
{
    public class Usuario
    {
        public int Id { get; set; }

        public String ClaveUsuario { get; set; }

        public String Hash { get; set; }

        public String Password { get; set; }
        [JsonIgnore]
        public String Nombre
        { get{
                // Indexing the first element throws when the list is empty or null. Only a null
                // first entry yields an empty name.
                if (this.DatosGenerales[0] == null)
                {
                    return "";
                }
                return this.DatosGenerales[0].Valor; 
                }
        }

        public ObservableCollection<Materias> Horario { get; set; }

        public ObservableCollection<Calificaciones> Calificaciones { get; set; }
        
        public ObservableCollection<DatosGenerales> DatosGenerales { get; set; }

        public ObservableCollection<Calificacion> Kardex { get; set; }
        
        public float Avance { get; set; }

        public float? Promedio { get; set; }

        public bool TieneFoto { get; set; }

        [JsonIgnore]
        public string Ruta { get {
                // The folder is the first two characters of the key, so "AB123" gives
                // Servidor/fotos/AL/AB/AB123.JPG. A key shorter than two characters makes
                // Substring throw.
                return $"{Cliente.Servidor}/fotos/AL/{ClaveUsuario.Substring(0, 2)}/{ClaveUsuario}.JPG";
            } }

        [JsonIgnore]
        public string Carrera { get
            {
                // Both an empty list and a list without a "Carrera" entry give an empty string.
                if (this.DatosGenerales.Count > 0)
                {
                    var dato = this.DatosGenerales.FirstOrDefault(x => x.Dato == "Carrera");
                    if (dato != null)
                    {
                        return dato.Valor;
                    }
                    return String.Empty;
                }
                return String.Empty;
            }
        }

        public bool IsLogin { get; set; }

        /// <summary>
        /// Scales a 0–100 figure to a 0–1 fraction; for example, Avance 75 gives 0.75.
        /// </summary>
        [JsonIgnore]
        public float ProgresoAvance { get { return this.Avance / 100.0f;
            } }

        [JsonIgnore]
        public float ProgresoPromedio
        {
            get
            {
                // A missing average maps to 0, while 85.5 maps to 0.855.
                if (this.Promedio.HasValue)
                {
                    return this.Promedio.Value / 100.0f;
                }
                return 0;
            }
        }
    }

    public class Calificacion
    {
        public int Id { get; set; }

        public String Clave { get; set; }

        public String Materia { get; set; }

        public String Promedio { get; set; }

        public int Oportunidad { get; set; }

        public int Semestre1 { get; set; }
        public String Periodo1 { get; set; }
        public int Semestre2 { get; set; }
        public String Periodo2 { get; set; }

        public int UsuarioId { get; set; }
    }

    public class DatosGenerales
    {
        public String Dato { get; set; }

        public String Valor { get; set; }

        
    }
}
