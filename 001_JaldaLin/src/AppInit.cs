/*
 * Runs the app's startup and lifecycle steps as static calls. InitServices fills the container
 * once. Init then brings up messaging, features, theme, logging, the database and map services,
 * and ends by starting the splash screen, which calls InitLocalization. InitCore must run before
 * StartCore does anything, because StartCore only reaches an existing BridgeService.Current.
 * OnSleep and OnResume keep SystemInfo's foreground flag and a ForegroundState broadcast in step.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

namespace JaldaLin;

public static class AppInit
{
    private const string TAG = "App/AppInit";

    public static void InitServices(IServiceCollection services)
    {
        Logger.Info(TAG);

        // AddSingleton returns the same collection, so these reassignments only chain calls; every
        // service is registered before BuildServiceProvider snapshots the collection.
        services = services.AddSingleton<IRemoteControl, RemoteControl>();
        services = services.AddSingleton<ISelmerelMessaging, SelmerelMessagingImplementation2>();
        services = services.AddSingleton<IImporter, Importer>();
        services = services.AddSingleton<IUserActions_Connection, UserActions_Connection_Implementation>();
        services = services.AddSingleton<IUserActions_Api, UserActions_Api_Implementation>();
        services = services.AddSingleton<IUserActions_Test, UserActions_Test_Implementation>();
        services = services.AddSingleton<ITiamatService, TiamatServiceImplementation>();
        services = services.AddSingleton<IPrefService, PrefServiceImplementation>();
        services = services.AddSingleton<ISystemInfo, SystemInfoImplementation>();
        services = services.AddSingleton<ISelmerelNavigation, SelmerelNavigationImplementation>();

        TransientServices(services);

        SelmerelContainer.Setup2(services.BuildServiceProvider());
        return;

        // Transient pages give a fresh instance on each Resolve, so each player or tool page that
        // AppNavigation builds is new.
        void TransientServices(IServiceCollection services)
        {
            services = services.AddTransient<IMainPagePlayer, PlayerPage>();
            services = services.AddTransient<IScanToolMainPage, ScanToolMainPage>();
        }
    }

    public static void Init()
    {
        Logger.Info(TAG);

        // Before everything, to get hold on system mod messages.
        SelmerelNavigationMessageBroker.Init();

        AppFeatures.Init();

        // App theme.
        SelmerelColors.Init(SystemInfo.Current.IsNext);

        Logger.Init(new LoggerFileOutput(SelmerelFileTools.LoggerFileOutputFile));

        // Without the dev flag, each launch starts with an empty log file.
        if (!AppFeatures.Dev.PreserveLogOnStart)
            Logger.Clear();

        // The extension is appended to the path that SelmerelFileTools returns.
        string dbPath = SelmerelFileTools.GetDatabasePath() + ".db3";
        // The color lists come from the embedded indexedcolor.json and must be loaded before
        // DataService is initialized with them.
        var indexedColorLists = JsonConvert.DeserializeObject<List<IndexedColorList>>(ResourceHelper.GetResourceAsString("indexedcolor.json", false));
        DataService.Instance.Initialize(dbPath, indexedColorLists);
        MapService.Instance.Initialize();
        DataService.Instance.OnTargetSelectionChangedHandler += DataServiceTargetSelectionChangedHandler;

        TapSyncHelper.TapSyncInterval = SelmerelPref.sp_tap_sync_interval;

        // ⚠️ At last because core instance is build when this method runs.
        AppNavigation.Current.StartSplash(new BackupConfig());

        ProductRepositoryHelper.Init();
    }

    /// <summary>
    /// Runs on each target-selection change raised by DataService: the core's transmission stops
    /// first, then its cache is cleared.
    /// </summary>
    private static void DataServiceTargetSelectionChangedHandler(object sender, EventArgs args)
    {
        CoreService.Current.StopTransmit(true);
        CoreService.Current.ClearCache();
    }

    /// <summary>
    /// Both the saved language and the system language go to Localization, which chooses between
    /// them; StartSplash calls this on each splash start.
    /// </summary>
    public static void InitLocalization()
    {
        Logger.Info(TAG);

        var lastSelectedLanguage = SelmerelPref.last_selected_language;
        var systemLanguage = SelmerelContainer.Current.Resolve<INativeService>().GetSystemLanguage();

        Localization.Init(lastSelectedLanguage, systemLanguage);
    }

    public static void InitCore()
    {
        Logger.Info(TAG);

        SelmerelDeviceDisplay.KeepScreenOn = SelmerelPref.screen_keepalive;

        GridConfiguration.SetSmallTiles(SelmerelPref.small_tiles);

        // The stored build must be read before it is overwritten: if it was "41" and the app now
        // reports "42", hints reset with true, and the next launch of 42 passes false.
        var build = SelmerelPref.app_build;
        HintsTracking.Reset(!SystemInfo.Current.AppBuild.Equals(build));
        SelmerelPref.app_build = SystemInfo.Current.AppBuild;

        // The bridge is created first because CoreService.Init takes BridgeService.Current.
        BridgeService.Init();

        CoreService.Init(BridgeService.Current);
    }

    public static void StartCore(bool withPause)
    {
        Logger.Info(TAG);

        BridgeService.Current?.OnStartCore(withPause);
    }

    public static async void OnStart()
    {
        Logger.Info(TAG);

        SystemInfo.Current.IsForeground = true;

        SelmerelContainer.Current.Resolve<INativeService>().SetOrientationLock(SelmerelPref.lock_orientation);
        SelmerelContainer.Current.Resolve<ITiamatService>().OnAppStart();

        // Remote control autostart runs two seconds after start, and the preference is read only
        // after that delay.
        await Task.Delay(2000);

        if (SelmerelPref.remotecontrol_autostart)
            SelmerelContainer.Current.Resolve<IRemoteControl>().StartStop();
    }

    public static void OnSleep()
    {
        Logger.Info(TAG);

        // Do NOT stop scheduler.

        OnForegroundStateChanged(false);
    }

    public static void OnResume()
    {
        Logger.Info(TAG);

        OnForegroundStateChanged(true);

        // The core is restarted with withPause false only after the foreground flag is back on.
        StartCore(false);

        SelmerelContainer.Current.Resolve<ITiamatService>().OnAppResume();
    }

    /// <summary>
    /// The flag is set before the message goes out, so receivers that read
    /// SystemInfo.Current.IsForeground see the new value.
    /// </summary>
    private static void OnForegroundStateChanged(bool isForeground)
    {
        SystemInfo.Current.IsForeground = isForeground;
        
        SelmerelMessaging.Current.Send(new Messages.ForegroundState(isForeground));
    }
}
