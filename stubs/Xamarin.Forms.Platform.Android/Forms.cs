// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init: the platform-neutral part that lets the
// real Xamarin.Forms run headless on net10.0 (platform services, device info, system resources).
// The Android overload Forms.Init(Context, Bundle) is in Platform.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    /// <summary>Names the renderer type for an element type; InitCore registers them in Forms' Registrar.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static partial class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>Screen size in device-independent units that shown pages are laid out to.</summary>
        public static Size ScreenSize { get; set; } = new Size(360, 640);

        /// <summary>Sets Device.PlatformServices, Device.Info, the system resources and the ExportRenderer registry.</summary>
        public static void InitCore()
        {
            if (IsInitialized) return;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new StandInDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }

        sealed class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// Always Light; Android's platform services read the theme from the device's UI mode
            /// configuration.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => MainLoop.Current.Post(action);
            public void StartTimer(TimeSpan interval, Func<bool> callback) => MainLoop.Current.StartTimer(interval, callback);
            public Ticker CreateTicker() => new InstantTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            /// <summary>
            /// Every name gives Color.Default, where Android resolves the name to a platform color.
            /// </summary>
            public Color GetNamedColor(string name) => Color.Default;
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage on the stand-in");
            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using var client = new System.Net.Http.HttpClient();
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
            }
            /// <summary>
            /// Only records and prints the URI; Android's platform services open it with a view
            /// intent.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
                FormsHost.OpenedUris.Add(uri);
                Console.WriteLine("open uri: " + uri);
            }
            public void QuitApplication()
            {
                FormsHost.QuitRequested = true;
                Console.WriteLine("quit application");
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 16, NamedSize.Large => 20,
                NamedSize.Title => 24, NamedSize.Subtitle => 20, NamedSize.Caption => 12, _ => 14,
            };

            // A rough text measure: 8 units a character, 20 a line, wrapped to the width offered.
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                var text = view switch { Label l => l.Text, Button b => b.Text, Entry e => e.Text ?? e.Placeholder, _ => null };
                var width = double.IsInfinity(widthConstraint) ? 200 : widthConstraint;
                if (text == null) return new SizeRequest(new Size(Math.Min(width, 40), 40));
                var lines = Math.Max(1, Math.Ceiling(text.Length * 8 / Math.Max(width, 8)));
                return new SizeRequest(new Size(Math.Min(width, text.Length * 8), lines * 20 + (view is Label ? 0 : 20)));
            }
        }

        // Animations jump to their end at once: there is nothing to draw.
        sealed class InstantTicker : Ticker
        {
            public override bool SystemEnabled => false;
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }

        sealed class StandInDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(ScreenSize.Width * 2, ScreenSize.Height * 2);
            public override Size ScaledScreenSize => ScreenSize;
            /// <summary>
            /// Fixed at 2, where Android reads the scaling factor from the display density.
            /// </summary>
            public override double ScalingFactor => 2;
        }

        sealed class SystemResources : ISystemResourcesProvider
        {
            /// <summary>
            /// Always an empty dictionary; the Android provider fills it with the platform's text
            /// styles.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
