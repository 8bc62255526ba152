// The phone's start, as the Android activity does it: the platform in place, then the app loaded and
// its screen shown. Standard input is the finger: "Placeholder = text" types, "atrás" goes back,
// "salir" quits, and any other line taps what shows that text.
using System;
using MeldeVik;
using Xamarin.Forms;

namespace Telefono
{
    public static class Program
    {
        static readonly object consola = new object();
        static bool cambio;

        static void Mostrar()
        {
            lock (consola)
            {
                cambio = true;
                Page pagina = Application.Current.MainPage;
                Console.WriteLine();
                Console.WriteLine(pagina == null ? "(cargando)" : Pantalla.Texto(pagina));
                Console.WriteLine();
            }
        }

        public static void Main()
        {
            Plataforma.Preparar();
            var app = new App();
            // The app changes page by itself when a login ends and when the session is closed.
            app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    Mostrar();
                }
            };
            Mostrar();
            string linea;
            while ((linea = Console.ReadLine()) != null && linea.Trim() != "salir")
            {
                linea = linea.Trim();
                Page pagina = app.MainPage;
                cambio = false;
                bool hecho;
                if (linea == "atrás" || linea == "atras")
                {
                    hecho = pagina.Navigation.NavigationStack.Count > 1;
                    if (hecho)
                    {
                        pagina.Navigation.PopAsync(false);
                    }
                }
                else if (linea.Contains('='))
                {
                    int igual = linea.IndexOf('=');
                    hecho = Pantalla.Escribir(pagina, linea.Substring(0, igual).Trim(), linea.Substring(igual + 1).Trim());
                }
                else
                {
                    hecho = Pantalla.Tocar(pagina, linea);
                }
                if (!hecho)
                {
                    Console.WriteLine($"  (no hay «{linea}» en esta pantalla)");
                }
                else if (!cambio)
                {
                    Mostrar();
                }
            }
        }
    }
}
