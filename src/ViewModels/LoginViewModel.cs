/*
 * Handles the login screen. IngresarCommand runs IniciarSesion, which checks the control number
 * and password through App.AlumnoData, downloads the student's data, stores the credentials and
 * switches to MainView. IsBusy gates the command so it cannot run twice at once, and failures are
 * reported by toast.
 */
using MeldeVik.Models;
using MeldeVik.Views;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MeldeVik.ViewModels
{
    public class LoginViewModel : INotifyPropertyChanged
    {
        bool isBusy = false;
        string numControl, contraseña;
        public LoginViewModel()
        {
            // canExecute reads IsBusy and is re-evaluated each time IsBusy's setter calls
            // ChangeCanExecute.
            IngresarCommand = new Command(
                 execute: async () =>
                 {
                     await IniciarSesion();
                 },
                 canExecute: () =>
                 {
                     return !IsBusy;
                 });
        }
        public Command IngresarCommand { get; }

        private async Task IniciarSesion()
        {
            IsBusy = true;
            try
            {

                if (await App.AlumnoData.ConectarAlumnoAsync(NumControl, Contraseña))
                {
                    // Old stored values are removed before the download, and the new ones are
                    // saved only after it finishes. This includes the time of this update under
                    // "Actualizacion".
                    Preferences.Remove("NumCtrl");
                    Preferences.Remove("Actualizacion");
                    SecureStorage.Remove("Password");
                    await Cliente.DescargarDatos();
                    // Cleared before the credentials are stored and MainPage is swapped, which
                    // re-enables the command.
                    IsBusy = false;
                    Preferences.Set("NumCtrl", NumControl);
                    Preferences.Set("Actualizacion", DateTime.Now);
                    await SecureStorage.SetAsync("Password", Contraseña);
                    Application.Current.MainPage = new NavigationPage(new MainView());
                }
                else
                {
                    IsBusy = false;
                    App.Toast.Show("La clave o contraseña ingresada no son correctas.");
                }
            }
            catch (Exception ex)
            {
                // Any exception from connecting, downloading or storing ends the busy state and
                // shows its message as a toast.
                IsBusy = false;
                App.Toast.Show(ex.Message);
            }

        }

        /// <summary>
        /// The inverse of IsBusy, computed on each read, with no setter of its own.
        /// </summary>
        public bool Habilitado
        {
            get
            {
                return !IsBusy;
            }
        }

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                OnPropertyChanged();
                IngresarCommand.ChangeCanExecute();
            }
        }
        public string NumControl
        {
            get => numControl;
            set
            {
                numControl = value;
                OnPropertyChanged();
            }
        }
        public string Contraseña
        {
            get => contraseña;
            set
            {
                contraseña = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([CallerMemberName] string name = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }






    }
}
