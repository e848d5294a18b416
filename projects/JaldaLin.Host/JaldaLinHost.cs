using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;

namespace JaldaLin.Host;

/// <summary>
/// Does the phone's part for the JaldaLin app, once per process. The portable net10.0 MAUI package
/// has no platform behind Preferences, AppInfo, FileSystem, DeviceInfo, Connectivity, named font
/// sizes, the main thread or the screen, so the host sets them through the package's own hooks (in
/// memory, a temp dir, a virtual Android phone with no network, one main thread with its
/// dispatcher). MauiProgram builds the app (App(services) runs AppInit.InitServices and
/// AppInit.Init, which sets the splash); the host then opens its window as the phone does, so the
/// splash appears and runs on to the core page. What the app shows (each page as it appears, each
/// alert) goes to <see cref="Shown"/>; alerts are answered with their cancel button.
/// </summary>
public static class JaldaLinHost
{
    private static readonly object Lock = new();
    private static readonly BlockingCollection<Action> MainQueue = new();
    private static Thread _mainThread;
    private static IMauiContext _platform;
    private static SelmerelAlert _lastAlert;

    public static readonly string Dir = Directory.CreateTempSubdirectory("jaldalin-").FullName;

    /// <summary>Each page as it appears ("page: Name") and each alert ("alert: title: message").</summary>
    public static event Action<string> Shown;

    /// <summary>What the app showed so far, in order, as <see cref="Shown"/> reports it.</summary>
    public static readonly ConcurrentQueue<string> History = new();

    /// <summary>The app's window; null until <see cref="Start"/> has run.</summary>
    public static Window Window { get; private set; }

    /// <summary>The page on top of the app's navigation.</summary>
    public static Page CurrentPage => OnMainThread(() => Window.Page.Navigation.NavigationStack.LastOrDefault() ?? Window.Page).Result;

    /// <summary>Starts the app and waits (up to a minute) until its splash has handed over to the core page.</summary>
    public static void Start()
    {
        lock (Lock)
        {
            if (Window != null) return;
            SetPlatform(typeof(Microsoft.Maui.Storage.Preferences), "SetDefault", new MemoryPreferences());
            SetPlatform(typeof(Microsoft.Maui.ApplicationModel.AppInfo), "SetCurrent", new HostAppInfo());
            SetPlatform(typeof(Microsoft.Maui.Storage.FileSystem), "SetCurrent", new HostFileSystem());
            SetPlatform(typeof(Microsoft.Maui.Devices.DeviceInfo), "SetCurrent", new HostDeviceInfo());
            SetPlatform(typeof(Microsoft.Maui.Networking.Connectivity), "SetCurrent", new HostConnectivity());
#pragma warning disable CS0612, CS0618
            DependencyService.RegisterSingleton<IFontNamedSizeService>(new FontNamedSizes());
#pragma warning restore CS0612, CS0618
            StartMainThread();

            Window = OnMainThread(() =>
            {
                // MauiProgram builds the app; resolving it runs App(services): InitServices, Init.
                var app = (Application)MauiProgram.CreateMauiApp().Services.GetService<IApplication>();
                app.PageAppearing += (_, page) =>
                {
                    if (page is not IPageContainer<Page>) Show("page: " + page.GetType().Name);
                };
                // As the phone opens the app's window: put on screen, then activated. (Its Created
                // would start the app's OnStart, which locks the screen orientation on the current
                // Android activity: this phone has none.)
                var window = (Window)((IApplication)app).CreateWindow(null);
                _platform = new MauiContext(PlatformServices());
                window.Handler = new ScreenHandler(_platform);
                ScreenHandler.Attach(window.Page);
                ((IWindow)window).Activated();
                // The phone's local network is this machine: what the app broadcasts there (a
                // pass-control taker's advertisement) goes to loopback.
                SelmerelPref.pass_control_broadcast_address = "127.0.0.1";
                return window;
            }).Result;

            for (int i = 0; i < 600 && CurrentPage is not SelmerelCorePage; i++)
                Thread.Sleep(100);
        }
    }

    /// <summary>Opens a page as the app does (SelmerelNavigation.PushAsync, on the main thread) and hands it back once it shows.</summary>
    public static Task<T> Open<T>(Func<T> create) where T : ISelmerelPage => OnMainThread(async () =>
    {
        var page = create();
        await SelmerelNavigation.Current.PushAsync(page);
        return page;
    }).Unwrap();

    /// <summary>Goes back from the page on top, as the app does (SelmerelNavigation.PopAsync).</summary>
    public static Task Back() => OnMainThread(() => SelmerelNavigation.Current.PopAsync()).Unwrap();

    /// <summary>Runs the function on the app's main thread and hands back its result.</summary>
    public static Task<T> OnMainThread<T>(Func<T> function)
    {
        var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        MainQueue.Add(() =>
        {
            try { result.SetResult(function()); }
            catch (Exception e) { result.SetException(e); }
        });
        return result.Task;
    }

    /// <summary>
    /// The app's main thread: runs what the app posts to it (MainThread, its dispatcher, awaits of
    /// code that runs on it) one at a time, and after each looks for an alert the app shows.
    /// </summary>
    private static void StartMainThread()
    {
        _mainThread = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            while (true)
            {
                if (MainQueue.TryTake(out var action, 100))
                {
                    try { action(); }
                    catch (Exception e) { Show("error: " + e); }
                }
                ReportAlert();
            }
        }) { IsBackground = true, Name = "main" };
        _mainThread.Start();
        var dispatcher = new MainThreadDispatcher();
        DispatcherProvider.SetCurrent(dispatcher);
        typeof(Microsoft.Maui.ApplicationModel.MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)
            .Invoke(null, new object[] { () => !dispatcher.IsDispatchRequired, (Action<Action>)MainQueue.Add });
    }

    /// <summary>
    /// The app's own alerts (SelmerelAlert) go to an Android dialog on the current activity; this
    /// phone has none, so the dialog never shows: the host reads the alert that the app made current.
    /// </summary>
    private static void ReportAlert()
    {
        var alert = SelmerelAlert.CurrentAlert;
        if (alert == null || alert == _lastAlert) return;
        _lastAlert = alert;
        string Field(string name) => (string)typeof(SelmerelAlert).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(alert);
        ReportAlert(Field("Title"), Field("Message"));
    }

    private static void ReportAlert(string title, string message) => Show("alert: " + title + ": " + message);

    private static void Show(string what)
    {
        History.Enqueue(what);
        Shown?.Invoke(what);
    }

    /// <summary>The screen's services: MAUI asks them for the alert, action sheet and prompt dialogs of a page.</summary>
    private static IServiceProvider PlatformServices()
    {
        var services = new ServiceCollection();
        services.AddKeyedSingleton<Func<Page, AlertArguments, Task<bool>>>("Microsoft.Maui.Controls.DisplayAlert", (_, _) => (_, args) =>
        {
            ReportAlert(args.Title, args.Message);
            return Task.FromResult(false);
        });
        services.AddKeyedSingleton<Func<Page, ActionSheetArguments, Task<string>>>("Microsoft.Maui.Controls.DisplayActionSheet", (_, _) => (_, args) =>
        {
            ReportAlert(args.Title, string.Join(", ", args.Buttons));
            return Task.FromResult(args.Cancel);
        });
        services.AddKeyedSingleton<Func<Page, PromptArguments, Task<string>>>("Microsoft.Maui.Controls.DisplayPrompt", (_, _) => (_, args) =>
        {
            ReportAlert(args.Title, args.Message);
            return Task.FromResult<string>(null);
        });
        return services.BuildServiceProvider();
    }

    private static void SetPlatform(Type type, string method, object implementation) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .Invoke(null, new[] { implementation });

    /// <summary>
    /// The screen's part of the window and of each page: a page with one is on screen (MAUI then
    /// shows its alerts through the window), and a navigation page's change of stack is done at
    /// once, its new pages put on screen.
    /// </summary>
    private sealed class ScreenHandler : IViewHandler
    {
        public ScreenHandler(IMauiContext context) => MauiContext = context;

        public static void Attach(Page page)
        {
            if (page != null && page.Handler == null)
                page.Handler = new ScreenHandler(_platform);
        }

        public IMauiContext MauiContext { get; private set; }
        public IElement VirtualView { get; private set; }
        IView IViewHandler.VirtualView => VirtualView as IView;
        public object PlatformView => null;
        public object ContainerView => null;
        public bool HasContainer { get; set; }

        public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
        public void SetVirtualView(IElement view) => VirtualView = view;

        public void UpdateValue(string property)
        {
            if (VirtualView is Window window && property == nameof(Window.Page))
                Attach(window.Page);
        }

        public void Invoke(string command, object args = null)
        {
            if (args is NavigationRequest request && VirtualView is IStackNavigation navigation)
            {
                foreach (var page in request.NavigationStack.OfType<Page>())
                    Attach(page);
                navigation.NavigationFinished(request.NavigationStack);
            }
        }

        public void DisconnectHandler() => VirtualView = null;
        public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
        public void PlatformArrange(Rect frame) { }
    }

    /// <summary>Posts the continuations of code that awaits on the main thread back to it.</summary>
    private sealed class MainThreadContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => MainQueue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == _mainThread) d(state);
            else OnMainThread(() => { d(state); return true; }).Wait();
        }
    }

    /// <summary>The main thread's dispatcher (BindableObject.Dispatcher, Device, Application.Dispatcher).</summary>
    private sealed class MainThreadDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => Thread.CurrentThread != _mainThread;

        public bool Dispatch(Action action)
        {
            MainQueue.Add(action);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => MainQueue.Add(action));
            return true;
        }

        public IDispatcherTimer CreateTimer() => new MainThreadTimer();

        public IDispatcher GetForCurrentThread() => IsDispatchRequired ? null : this;
    }

    private sealed class MainThreadTimer : IDispatcherTimer
    {
        private Timer _timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;

        public void Start() => _timer ??= new Timer(_ => MainQueue.Add(OnTick), null, Interval, Interval);

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        private void OnTick()
        {
            if (!IsRepeating) Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }

    private sealed class MemoryPreferences : Microsoft.Maui.Storage.IPreferences
    {
        private readonly Dictionary<string, object> _values = new();
        public bool ContainsKey(string key, string sharedName = null) => _values.ContainsKey(sharedName + "/" + key);
        public void Remove(string key, string sharedName = null) => _values.Remove(sharedName + "/" + key);
        public void Clear(string sharedName = null) => _values.Clear();
        public void Set<T>(string key, T value, string sharedName = null) => _values[sharedName + "/" + key] = value;
        public T Get<T>(string key, T defaultValue, string sharedName = null) => _values.TryGetValue(sharedName + "/" + key, out var v) ? (T)v : defaultValue;
    }

    private sealed class HostAppInfo : Microsoft.Maui.ApplicationModel.IAppInfo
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
    private sealed class HostDeviceInfo : Microsoft.Maui.Devices.IDeviceInfo
    {
        public string Model => "host";
        public string Manufacturer => "host";
        public string Name => "host";
        public string VersionString => "14";
        public Version Version => new(14, 0);
        public Microsoft.Maui.Devices.DevicePlatform Platform => Microsoft.Maui.Devices.DevicePlatform.Android;
        public Microsoft.Maui.Devices.DeviceIdiom Idiom => Microsoft.Maui.Devices.DeviceIdiom.Phone;
        public Microsoft.Maui.Devices.DeviceType DeviceType => Microsoft.Maui.Devices.DeviceType.Virtual;
    }

    /// <summary>The phone's network: none (the simulated bridge is in the app; no run reaches another host).</summary>
    private sealed class HostConnectivity : Microsoft.Maui.Networking.IConnectivity
    {
        public IEnumerable<Microsoft.Maui.Networking.ConnectionProfile> ConnectionProfiles => [];
        public Microsoft.Maui.Networking.NetworkAccess NetworkAccess => Microsoft.Maui.Networking.NetworkAccess.None;
        public event EventHandler<Microsoft.Maui.Networking.ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }

#pragma warning disable CS0612, CS0618
    /// <summary>Android's named font sizes (Device.GetNamedSize asks the platform for them).</summary>
    private sealed class FontNamedSizes : IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14,
            NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Title => 24, NamedSize.Header => 96,
            _ => 14,
        };
    }
#pragma warning restore CS0612, CS0618

    private sealed class HostFileSystem : Microsoft.Maui.Storage.IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(Dir, "cache")).FullName;
        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(Dir, "data")).FullName;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
    }
}
