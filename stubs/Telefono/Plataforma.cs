// Stand-in for the phone's side of Xamarin.Forms, which there is none of here: the platform
// services that Forms needs to run without a renderer, the system resources, the toast (the message
// printed) and the phone's locale, es-MX.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MeldeVik.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Telefono
{
    public class Plataforma : IPlatformServices, ISystemResourcesProvider
    {
        public static Aviso Aviso { get; } = new Aviso();

        /// <summary>
        /// What the phone has in place before the app is loaded.
        /// </summary>
        public static void Preparar()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.CreateSpecificCulture("es-MX");
            var plataforma = new Plataforma();
            Device.PlatformServices = plataforma;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(plataforma);
            DependencyService.RegisterSingleton<IToast>(Aviso);
        }

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        // One thread is as good as another for a screen of text.
        public bool IsInvokeRequired => false;

        public void BeginInvokeOnMainThread(Action action) => action();

        public Ticker CreateTicker() => new Reloj();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: case NamedSize.Subtitle: return 16;
                case NamedSize.Large: case NamedSize.Header: return 20;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return await new HttpClient().GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new Almacenamiento();

        public void OpenUriAction(Uri uri) => Console.WriteLine("Abrir " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }, null, interval, interval);
        }

        public string RuntimePlatform => Device.Android;

        public void QuitApplication() => Environment.Exit(0);

        // No native views: every element measures as nothing.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        class Reloj : Ticker
        {
            Timer timer;

            protected override void EnableTimer() => timer = new Timer(_ => SendSignals(), null, 0, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }
    }

    /// <summary>
    /// The app's isolated storage, a folder under $HOME/.meldevik (UriImageSource keeps its cache there).
    /// </summary>
    class Almacenamiento : IIsolatedStorageFile
    {
        static string Ruta(string path) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".meldevik", "aislado", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Ruta(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Ruta(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Ruta(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Ruta(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Ruta(path), mode, access, share));
        }
    }

    /// <summary>
    /// The phone's toast: here the message printed, and kept for whoever reads the screen.
    /// </summary>
    public class Aviso : IToast
    {
        public List<string> Mensajes { get; } = new List<string>();

        public void Show(string message)
        {
            lock (Mensajes)
            {
                Mensajes.Add(message);
            }
            Console.WriteLine($"  (aviso) {message}");
        }
    }
}
