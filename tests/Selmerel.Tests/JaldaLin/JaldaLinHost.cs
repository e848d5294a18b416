using Microsoft.Extensions.DependencyInjection;

namespace Selmerel.Tests.JaldaLinApp;

/// <summary>
/// Starts the JaldaLin app once per test run: MauiProgram builds it and App(services) runs
/// AppInit.InitServices and AppInit.Init; then the core starts as SelmerelSplashPage starts it. The
/// portable net10.0 MAUI package has no platform behind Preferences, AppInfo, FileSystem,
/// DeviceInfo, named font sizes or the main thread, so the host sets them (in memory, a temp dir,
/// a virtual Android phone, one main-thread queue) through the package's own hooks.
/// </summary>
internal static class JaldaLinHost
{
    private static readonly object Lock = new();
    private static bool _started;

    public static void Start()
    {
        lock (Lock)
        {
            if (_started) return;
            SetPlatform(typeof(Microsoft.Maui.Storage.Preferences), "SetDefault", new MemoryPreferences());
            SetPlatform(typeof(Microsoft.Maui.ApplicationModel.AppInfo), "SetCurrent", new TestAppInfo());
            SetPlatform(typeof(Microsoft.Maui.Storage.FileSystem), "SetCurrent", new TestFileSystem());
            SetPlatform(typeof(Microsoft.Maui.Devices.DeviceInfo), "SetCurrent", new TestDeviceInfo());
#pragma warning disable CS0612, CS0618
            Microsoft.Maui.Controls.DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new FontNamedSizes());
#pragma warning restore CS0612, CS0618
            // The app's main thread: one thread that runs what MainThread.BeginInvokeOnMainThread posts.
            var mainThread = new Thread(() => { foreach (var action in MainQueue.GetConsumingEnumerable()) action(); }) { IsBackground = true };
            mainThread.Start();
            typeof(Microsoft.Maui.ApplicationModel.MainThread).GetMethod("SetCustomImplementation", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .Invoke(null, new object[] { (Func<bool>)(() => Thread.CurrentThread == mainThread), (Action<Action>)MainQueue.Add });
            // MauiProgram builds the app; resolving it runs App(services): InitServices, Init.
            global::JaldaLin.MauiProgram.CreateMauiApp().Services.GetService<Microsoft.Maui.IApplication>();
            // As SelmerelSplashPage starts the core.
            global::JaldaLin.AppInit.InitCore();
            global::JaldaLin.AppInit.StartCore(false);
            _started = true;
        }
    }

    private static readonly System.Collections.Concurrent.BlockingCollection<Action> MainQueue = new();

    public static readonly string Dir = Directory.CreateTempSubdirectory("jaldalin-").FullName;

    private static void SetPlatform(Type type, string method, object implementation) =>
        type.GetMethod(method, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
            .Invoke(null, new[] { implementation });

    private sealed class MemoryPreferences : Microsoft.Maui.Storage.IPreferences
    {
        private readonly Dictionary<string, object> _values = new();
        public bool ContainsKey(string key, string sharedName = null) => _values.ContainsKey(sharedName + "/" + key);
        public void Remove(string key, string sharedName = null) => _values.Remove(sharedName + "/" + key);
        public void Clear(string sharedName = null) => _values.Clear();
        public void Set<T>(string key, T value, string sharedName = null) => _values[sharedName + "/" + key] = value;
        public T Get<T>(string key, T defaultValue, string sharedName = null) => _values.TryGetValue(sharedName + "/" + key, out var v) ? (T)v : defaultValue;
    }

    private sealed class TestAppInfo : Microsoft.Maui.ApplicationModel.IAppInfo
    {
        public string PackageName => "com.jaldalin.app";
        public string Name => "JaldaLin";
        public string VersionString => "1.0.0";
        public Version Version => new(1, 0, 0);
        public string BuildString => "1";
        public void ShowSettingsUI() { }
        public Microsoft.Maui.ApplicationModel.AppTheme RequestedTheme => Microsoft.Maui.ApplicationModel.AppTheme.Light;
        public Microsoft.Maui.ApplicationModel.AppPackagingModel PackagingModel => Microsoft.Maui.ApplicationModel.AppPackagingModel.Packaged;
        public Microsoft.Maui.ApplicationModel.LayoutDirection RequestedLayoutDirection => Microsoft.Maui.ApplicationModel.LayoutDirection.LeftToRight;
    }

    /// <summary>A virtual Android device: the app then uses its simulated Bluetooth admin.</summary>
    private sealed class TestDeviceInfo : Microsoft.Maui.Devices.IDeviceInfo
    {
        public string Model => "test";
        public string Manufacturer => "test";
        public string Name => "test";
        public string VersionString => "14";
        public Version Version => new(14, 0);
        public Microsoft.Maui.Devices.DevicePlatform Platform => Microsoft.Maui.Devices.DevicePlatform.Android;
        public Microsoft.Maui.Devices.DeviceIdiom Idiom => Microsoft.Maui.Devices.DeviceIdiom.Phone;
        public Microsoft.Maui.Devices.DeviceType DeviceType => Microsoft.Maui.Devices.DeviceType.Virtual;
    }

#pragma warning disable CS0612, CS0618
    /// <summary>Android's named font sizes (Device.GetNamedSize asks the platform for them).</summary>
    private sealed class FontNamedSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
    {
        public double GetNamedSize(Microsoft.Maui.Controls.NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            Microsoft.Maui.Controls.NamedSize.Micro => 10, Microsoft.Maui.Controls.NamedSize.Small => 14,
            Microsoft.Maui.Controls.NamedSize.Medium => 17, Microsoft.Maui.Controls.NamedSize.Large => 22,
            Microsoft.Maui.Controls.NamedSize.Title => 24, Microsoft.Maui.Controls.NamedSize.Header => 96,
            _ => 14,
        };
    }
#pragma warning restore CS0612, CS0618

    private sealed class TestFileSystem : Microsoft.Maui.Storage.IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(Dir, "cache")).FullName;
        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(Dir, "data")).FullName;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
    }
}
