/*
 * Drives the student's screens after login. It exposes the student record and calendar taken from
 * App, and opens the kardex, personal data, calendar, grades and schedule pages, each created once
 * and bound to this same instance. Opening the schedule calls LlenarHorario, which turns each
 * subject's hour strings into one Dia per weekday. Actualizar downloads again through Cliente on a
 * worker thread, then re-reads App's data so bound pages refresh through PropertyChanged.
 * CerrarSesion clears the stored credentials and cached files and returns to MainPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVik.Models;
using MeldeVik.Views;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.IO;
using Newtonsoft.Json;
using System.Net.Http;
using System.Globalization;
using System.Threading.Tasks;

namespace MeldeVik.ViewModels
{
    public class EscolaresViewModel : INotifyPropertyChanged
    {

        /// <summary>
        /// Pages are created lazily in Seleccionar and then reused, so each keeps its state between
        /// visits. All of them share this view model as BindingContext.
        /// </summary>
        KardexView kv;
        DatosPersonalesView dp;
        CalendarioView cv;
        CalificacionesView calv;
        HorarioView hv;
        Usuario alumno;
        public Usuario Alumno
        {
            get => alumno;
            set
            {
                alumno = value;
                OnPropertyChanged();
            }
        }

        List<FechaCalendario> calendario;
        public List<FechaCalendario> Calendario
        {
            get => calendario;
            set
            {
                calendario = value;
                OnPropertyChanged();
            }
        }

        public Command MenuCommand { get; set; }
        /// <summary>
        /// Removes the saved control number, the password and both cached JSON files, then replaces
        /// MainPage so the signed-in navigation stack is discarded.
        /// </summary>
        private void CerrarSesion()
        {
            Preferences.Remove("NumCtrl");
            SecureStorage.Remove("Password");
            File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "alumno.json");
            File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "calendario.json");
            Application.Current.MainPage = new MainPage();
        }
        public Command CerrarCommand { get; set; }
        public Command ActualizarCommand { get; set; }
        public Command AcercaCommand { get; set; }
        /// <summary>
        /// Filled by LlenarHorario with one Dia per weekday that has at least one subject. It is
        /// cleared and rebuilt on every call.
        /// </summary>
        public ObservableCollection<Dia> Horario { get; set; } = new ObservableCollection<Dia>();
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([CallerMemberName] string name = null)
        {

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        public EscolaresViewModel()
        {
            // Takes a snapshot of App's data at construction. These properties change later only
            // when Actualizar reassigns them.
            Alumno = App.AlumnoData.Alumno;
            Calendario = App.Calendario;
            // The command parameter is the option string matched in Seleccionar, such as "KARDEX"
            // or "HORARIO".
            MenuCommand = new Command<string>(Seleccionar);
            CerrarCommand = new Command(CerrarSesion);
            ActualizarCommand = new Command(Actualizar);
            AcercaCommand = new Command(Acerca);
        }
        public void LlenarHorario()
        {
            Horario.Clear();
            if (App.AlumnoData.Alumno.Horario.Count > 0)
            {
                IEnumerable<Materias> materiasAlumno = App.AlumnoData.Alumno.Horario.Select((x) => x);
                // Casting 1 to 6 to DayOfWeek covers Monday through Saturday, so Sunday (0) is
                // never shown.
                for (int i = 1; i <= 6; i++)
                {
                    string nombreDia = CultureInfo.CreateSpecificCulture("es-MX").DateTimeFormat.GetDayName((DayOfWeek)i);
                    if (materiasAlumno != null)
                    {
                        // The label is the upper-cased first three letters plus a dot, so "lunes"
                        // becomes "LUN.".
                        Dia dia = new Dia
                        {
                            NombreDia = nombreDia.ToUpper().Substring(0, 3) + "."
                        };
                        dia.HorasMaterias = new List<Hora>();
                        foreach (Materias materias in materiasAlumno)
                        {
                            Hora horas = new Hora
                            {
                                Materia = materias.Nombre,
                                Docente = materias.Docente
                            };
                            // Matches the lower-case Spanish day name to pick that subject's hour
                            // string for the day. Any name not listed falls to the default, which
                            // also reads Sabado.
                            switch (nombreDia)
                            {
                                case "lunes":
                                    horas.Horas = materias.Lunes;
                                    break;
                                case "martes":
                                    horas.Horas = materias.Martes;
                                    break;
                                case "miércoles":
                                    horas.Horas = materias.Miercoles;
                                    break;
                                case "jueves":
                                    horas.Horas = materias.Jueves;
                                    break;
                                case "viernes":
                                    horas.Horas = materias.Viernes;
                                    break;
                                case "sabado":
                                    horas.Horas = materias.Sabado;
                                    break;
                                default:
                                    horas.Horas = materias.Sabado;
                                    break;
                            }
                            // Subjects with no hours on this day are left out of it.
                            if (!string.IsNullOrEmpty(horas.Horas))
                            {
                                dia.HorasMaterias.Add(horas);
                            }
                        }
                        try
                        {
                            // Sorts by the first two characters read as an integer, so
                            // "07:00-08:00" sorts as 7. If any entry doesn't start with two
                            // digits, Parse throws and the empty catch leaves the day in subject
                            // order.
                            dia.HorasMaterias = dia.HorasMaterias.OrderBy(x => int.Parse(x.Horas.Substring(0, 2))).ToList();
                        }
                        catch (Exception)
                        {

                        }
                        // Days without subjects are not added, so the schedule can hold fewer than
                        // six entries.
                        if (dia.HorasMaterias.Count > 0)
                        {
                            Horario.Add(dia);
                        }
                    }
                }
            }
        }

        private async void Acerca()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new AcercaView(), false);
        }
        /// <summary>
        /// Static so it can be called from any thread. The toast itself is shown on the main thread
        /// through BeginInvokeOnMainThread.
        /// </summary>
        public static void Show(string message)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                App.Toast.Show(message);
            });
        }
        /// <summary>
        /// Runs off the UI thread. Toasts are marshalled back through Show, and the Alumno and
        /// Calendario setters raise their change notifications from this background thread.
        /// </summary>
        void Actualizar()
        {
            Task.Run(async () =>
            {
                Show("Actualizando datos, por favor espere...");
                bool actualizado = await Cliente.DescargarDatos();
                // Reassigned whether or not the download succeeded, so the pages show whatever App
                // holds afterwards. Only the success toast depends on actualizado.
                Alumno = App.AlumnoData.Alumno;
                Calendario = App.Calendario;
                if (actualizado)
                {
                    Show("Datos actualizados");
                }
            });
        }
        /// <summary>
        /// An option that matches none of the branches leaves page null, and nothing is pushed.
        /// </summary>
        async void Seleccionar(string op)
        {
            ContentPage page = null;
            if (op == "KARDEX")
            {
                if (kv == null)
                {
                    kv = new KardexView
                    {
                        BindingContext = this
                    };
                }
                page = kv;
            }
            else if (op == "DATOS")
            {
                if (dp == null)
                {
                    dp = new DatosPersonalesView
                    {
                        BindingContext = this
                    };
                }
                page = dp;
            }
            else if (op == "CALENDARIO")
            {
                if (cv == null)
                {
                    cv = new CalendarioView
                    {
                        BindingContext = this
                    };
                }
                page = cv;
            }
            else if (op == "CALIFICACIONES")
            {
                if (calv == null)
                {
                    calv = new CalificacionesView()
                    {
                        BindingContext = this
                    };
                }
                page = calv;
            }
            else if (op == "HORARIO")
            {
                if (hv == null)
                {
                    hv = new HorarioView
                    {
                        BindingContext = this
                    };
                }
                // The schedule is rebuilt from the current student data before every push, so it
                // reflects any data loaded by Actualizar.
                LlenarHorario();
                await Application.Current.MainPage.Navigation.PushAsync(hv, false);
                return;
            }
            if (page != null)
                await Application.Current.MainPage.Navigation.PushAsync(page, false);
        }


    }
}
