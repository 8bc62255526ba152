// Stand-in for the phone's half of Xamarin.Essentials, whose portable build throws for these
// members: Preferences and SecureStorage kept in files under $HOME/.meldevik, so that a second start
// finds what the first stored, and Connectivity read from the setting TELEFONO_RED.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public enum ConnectionProfile
    {
        Unknown = 0,
        Bluetooth = 1,
        Cellular = 2,
        Ethernet = 3,
        WiFi = 4
    }

    /// <summary>
    /// The phone's network from TELEFONO_RED: "wifi" (the default), "datos" (mobile data) or
    /// "ninguna".
    /// </summary>
    public static class Connectivity
    {
        static string Red => Environment.GetEnvironmentVariable("TELEFONO_RED") ?? "wifi";

        public static NetworkAccess NetworkAccess => Red == "ninguna" ? NetworkAccess.None : NetworkAccess.Internet;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles
        {
            get
            {
                switch (Red)
                {
                    case "ninguna":
                        return new ConnectionProfile[0];
                    case "datos":
                        return new[] { ConnectionProfile.Cellular };
                    default:
                        return new[] { ConnectionProfile.WiFi };
                }
            }
        }
    }

    /// <summary>
    /// One file a key, in a folder of the phone's storage.
    /// </summary>
    static class Almacen
    {
        public static string Ruta(string carpeta, string key)
        {
            string ruta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".meldevik", carpeta);
            Directory.CreateDirectory(ruta);
            return Path.Combine(ruta, key);
        }

        public static string Leer(string carpeta, string key)
        {
            string ruta = Ruta(carpeta, key);
            return File.Exists(ruta) ? File.ReadAllText(ruta) : null;
        }

        public static bool Borrar(string carpeta, string key)
        {
            string ruta = Ruta(carpeta, key);
            bool existe = File.Exists(ruta);
            File.Delete(ruta);
            return existe;
        }
    }

    public static class Preferences
    {
        public static bool ContainsKey(string key) => Almacen.Leer("preferencias", key) != null;

        public static void Remove(string key) => Almacen.Borrar("preferencias", key);

        public static void Set(string key, string value) => File.WriteAllText(Almacen.Ruta("preferencias", key), value);

        public static void Set(string key, DateTime value) => Set(key, value.ToBinary().ToString());

        public static DateTime Get(string key, DateTime defaultValue)
        {
            string valor = Almacen.Leer("preferencias", key);
            return valor == null ? defaultValue : DateTime.FromBinary(long.Parse(valor));
        }
    }

    public static class SecureStorage
    {
        public static Task<string> GetAsync(string key) => Task.FromResult(Almacen.Leer("seguro", key));

        public static Task SetAsync(string key, string value)
        {
            File.WriteAllText(Almacen.Ruta("seguro", key), value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => Almacen.Borrar("seguro", key);
    }
}
