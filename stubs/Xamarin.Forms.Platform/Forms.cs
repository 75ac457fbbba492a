// Stand-in for the Android platform of Xamarin.Forms: Forms.Init() gives Xamarin.Forms its
// platform services, device info, idiom and system resources, with the console screen as the
// phone's screen and its main thread.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// Makes the calling thread the main thread of a new console screen.
        /// </summary>
        public static void Init()
        {
            ConsoleScreen.Current = new ConsoleScreen();
            Device.PlatformServices = new ConsolePlatformServices(ConsoleScreen.Current);
            Device.Info = new ConsoleDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ConsoleSystemResources>();
        }
    }

    internal class ConsoleDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed at 720 by 1280 whatever the console screen's size command sets, where a phone
        /// reports its own screen.
        /// </summary>
        public override Size PixelScreenSize => new Size(720, 1280);
        public override Size ScaledScreenSize => PixelScreenSize;
        public override double ScalingFactor => 1;
    }

    internal class ConsoleSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    internal class ConsolePlatformServices : IPlatformServices
    {
        private static readonly HttpClient http = new HttpClient();
        private static Assembly[] assemblies;
        private readonly ConsoleScreen screen;

        public ConsolePlatformServices(ConsoleScreen screen)
        {
            this.screen = screen;
        }

        public bool IsInvokeRequired => screen.IsInvokeRequired;
        /// <summary>
        /// Always light, where Android follows the phone's dark-theme setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => screen.Post(state => action(), null);

        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Delay(interval).ContinueWith(t => BeginInvokeOnMainThread(() => {
                if (callback()) StartTimer(interval, callback);
            }));

        /// <summary>
        /// Animations that need a ticker throw here, where Android runs them frame by frame.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException("The console screen does not animate");

        /// <summary>
        /// Every assembly beside the program, as an Android package loads them all.
        /// </summary>
        public Assembly[] GetAssemblies() => assemblies ??= Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Select(Load).Where(assembly => assembly != null).ToArray();

        private static Assembly Load(string path)
        {
            try {
                return Assembly.Load(AssemblyName.GetAssemblyName(path));
            } catch (Exception) {
                return null;
            }
        }

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using var md5 = MD5.Create();
            return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch {
            NamedSize.Micro => 10,
            NamedSize.Caption => 12,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Title => 24,
            NamedSize.Header => 96,
            NamedSize.Body or NamedSize.Subtitle => 16,
            _ => 14
        };

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri);

        /// <summary>
        /// Throws, where Android gives the app its own storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the console screen");

        /// <summary>
        /// Only prints the address, where Android opens it in another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine($"Opens {uri}");

        public void QuitApplication() => screen.Quit();

        /// <summary>
        /// Text is measured at 0.55 of the font size a character and 1.3 a line, images at their
        /// pixel size; other views ask for 40 by 40.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(view switch {
            Label label => TextSize(label.Text ?? label.FormattedText?.ToString(), label.FontSize, widthConstraint, 0),
            Button button => TextSize(button.Text, button.FontSize, widthConstraint, 32),
            Image image => ConsoleScreen.PixelSize(image.Source) ?? new Size(40, 40),
            Slider _ => new Size(double.IsInfinity(widthConstraint) ? 200 : widthConstraint, 40),
            Switch _ => new Size(60, 40),
            _ => new Size(40, 40)
        });

        private static Size TextSize(string text, double fontSize, double widthConstraint, double padding)
        {
            double charWidth = fontSize * 0.55;
            int length = Math.Max(1, text?.Length ?? 0);
            int perLine = double.IsInfinity(widthConstraint) ? length : Math.Max(1, (int)((widthConstraint - padding) / charWidth));
            int lines = (length + perLine - 1) / perLine;
            return new Size(Math.Min(length, perLine) * charWidth + padding, lines * fontSize * 1.3 + padding / 2);
        }
    }
}
