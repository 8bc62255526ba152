/*
 * Chooses the app's first page at startup. The constructor sets Android to resize the window for
 * the soft keyboard, gets the toast service, then calls Iniciar. If a control number and a
 * non-empty password are stored and saved data exists, Iniciar loads the student and calendar into
 * static fields, may start a background refresh, and shows MainView. Otherwise, or on an
 * exception, it shows MainPage.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Application = Xamarin.Forms.Application;

using MeldeVik.Helper;
using MeldeVik.Models;
using MeldeVik.Models.Repository;
using MeldeVik.Views;

namespace MeldeVik
{
	public partial class App : Application
	{
        public static AlumnosRepository AlumnoData = new AlumnosRepository();
        public static List<FechaCalendario> Calendario { get; set; }
		public static IToast Toast { get; private set; }

		public App()
		{
			Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);

			// Fetched before Iniciar runs, because its catch block uses Toast.
			Toast = DependencyService.Get<IToast>();
			InitializeComponent();

			Iniciar();
		}

		/// <summary>
		/// Because this is async void, the constructor returns at the first await and MainPage is
		/// set later.
		/// </summary>
		private async void Iniciar()
		{
			if (Preferences.ContainsKey("NumCtrl") && !string.IsNullOrEmpty(await SecureStorage.GetAsync("Password")))
			{
				try
				{
					if (!AlumnosRepository.DataExists)
                    {
						Current.MainPage = new MainPage();
						return;
					}

					AlumnoData.Alumno = AlumnosRepository.Load();
					Calendario = CalendarioRepository.Load();
                    
					if (AlumnoData.TieneWiFi)
					{
						// With no stored time the default is DateTime.MinValue, so the first run
						// always refreshes; a time seven hours old gives 7 > 6 and also refreshes.
						DateTime Actualizacion = Preferences.Get("Actualizacion", DateTime.MinValue);
						if ((DateTime.Now - Actualizacion).TotalHours > 6)
                        {
							Cliente.DescargarDatosBackground();
							Preferences.Set("Actualizacion", DateTime.Now);
						}
					}

					MainPage = new NavigationPage(new MainView());
				}
				catch (Exception ex)
                {
					Toast.Show(ex.Message);
					Current.MainPage = new MainPage();
				}
			}
			else
				MainPage = new MainPage();
		}

		protected override void OnStart()
		{
		}

		protected override void OnSleep()
		{
		}

		protected override void OnResume()
		{
		}
	}
}
