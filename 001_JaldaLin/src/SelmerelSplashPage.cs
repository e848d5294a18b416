/*
 * Runs app startup or restart behind a black page that shows a centered "..." label. When the page
 * appears, Process initializes the core on a cold start and checks the database version on a
 * worker thread. A passed BackupConfig, or a database that had to be reset, leads to restoring
 * settings, after first disconnecting the bridge if online. The finally block then either asks the
 * user to connect to the bridge named in the restored backup or restarts the core, and in both
 * cases refreshes observers and starts the app.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

/// <summary>
/// Options for RestoreBackup. A null Path reads the bundled settings resource; otherwise the file
/// at Path is opened. Both modes default to ALL, and ProgramPages is handed to
/// BackupManager.ReadXml unchanged.
/// </summary>
public class BackupConfig
{
    public BackupMode LoadMode = BackupMode.ALL;
    public BackupMode OverwriteMode = BackupMode.ALL;
    public List<ProgramPage> ProgramPages { get; set; }
    public string Path;
}

public class SelmerelSplashPage : ContentPage
{
    private readonly BackupConfig _config;

    public SelmerelSplashPage(BackupConfig config)
    {
        SelmerelSizes.Init(0, 0);
        EffectsRepository.Init();
        _config = config;
        NavigationPage.SetHasNavigationBar(this, false);
        BackgroundColor = Colors.Black;
        var mainGrid = new Grid();
        mainGrid.Children.Add(new SelmerelLabel
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Text = "..."
        });
        Content = mainGrid;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        Process();
    }

    /// <summary>
    /// Runs as async void from OnAppearing. An exception in the try part is only shown as an alert,
    /// and the finally block still runs and starts the app.
    /// </summary>
    private async void Process()
    {
        // A null core means a cold start; otherwise the splash page was reopened while the core
        // already exists.
        bool starting = CoreService.Current == null;
        string runtimeBridgeName = null;
        bool disconnected = false;
        bool restoreBackup = false;
        bool isLight = false;
        try
        {
            if (starting)
                AppInit.InitCore();
            await Task.Run(() =>
            {
                // On a cold start the database check replaces the config test, so a restore then
                // happens only when the database was reset. On a restart it happens only when a
                // config was passed.
                restoreBackup = _config != null;
                if (starting)
                    restoreBackup = PrepareDatabaseIfNeeded();
            });
            if (restoreBackup)
            {
                if (SystemInfo.Current.IsOnline)
                {
                    // Light status is read before disconnecting because the finally block needs it
                    // once the bridge is gone.
                    isLight = BridgeData.Current.IsLight();
                    await BridgeService.Current.Disconnect(true);
                    disconnected = true;
                }

                BackupInfo backupInfo = RestoreBackup();
                runtimeBridgeName = backupInfo.RuntimeBridgeName;
            }

            Console.WriteLine("finishing splash");
        }
        catch (Exception e)
        {
            await DisplayAlert(string.Empty, e.Message, "OK");
        }
        finally
        {
            // Example: the backup names bridge A while the last connected name is B, so the user
            // is asked to connect to A and StartCore is skipped. A matching or empty name restarts
            // the core instead.
            if (!string.IsNullOrEmpty(runtimeBridgeName) &&
                !runtimeBridgeName.Equals(SelmerelPref.last_connected_name))
            {
                await TakeControlOnBridge(runtimeBridgeName);
            }
            else
            {
                if (disconnected)
                {
                    BridgeService.Current.SetOffline(false);
                    // After a disconnect from a light bridge, the restart waits 7 seconds, and
                    // StartCore is told about that case.
                    if (isLight)
                        await Task.Delay(7000);
                }

                AppInit.StartCore(disconnected && isLight);
            }

            MasterBrightnessPref.UpdateTargetsObserver_PrefMasteraBrightness_from_SelmerelPref();
            DataService.Instance.RefreshTargetObserver();
            AppNavigation.Current.StartApp();
            if (!starting)
                DataService.Instance.SelectProgram(null);
        }
    }

    /// <summary>
    /// Returns false when the stored version matches or an upgrade succeeds. Only a reset returns
    /// true, which makes Process restore settings afterwards. The new version is stamped after
    /// either an upgrade or a reset.
    /// </summary>
    private bool PrepareDatabaseIfNeeded()
    {
        int dataVersion = DataService.Instance.Connection.GetDatabaseVersion();
        if (dataVersion == SelmerelConnection.DB_VERSION)
            return false;
        bool doUpgrade = DataService.Instance.Connection.CanBeUpgraded(dataVersion);
        if (doUpgrade)
            DataService.Instance.Connection.UpgradeDatabase(dataVersion);
        else
            DataService.Instance.Connection.ResetDatabase();
        DataService.Instance.Connection.SetDatabaseVersion();
        return !doUpgrade;
    }

    private BackupInfo RestoreBackup()
    {
        Stream stream = null;
        // _config may be null here on a cold start after a reset, so default options are used then.
        BackupConfig config = _config ?? new BackupConfig();
        if (config.Path == null)
            stream = ResourceHelper.GetResourceStream("settings.jaldalin");
        else
            stream = File.OpenRead(config.Path);
        // The stream is disposed once ReadXml returns, whether it came from the resource or from
        // the file.
        using (stream)
            return BackupManager.ReadXml(stream, config.LoadMode, config.OverwriteMode, config.ProgramPages);
    }

    private async Task TakeControlOnBridge(string name)
    {
        if (!BridgeService.Current.IsInitialized)
        {
            await SelmerelNavigation.Current.DisplayAlert(LocalizationTodo.feature_not_supported);
            return;
        }

        ProductKey key = BridgeHelper.GetProductKey(name);
        // A zero product id breaks into the debugger, and the method then carries on with that
        // key. Light bridges get no PIN line in the message.
        if (key.ProdId == 0)
            System.Diagnostics.Debugger.Break();
        bool isLight = ProductId.IsLight(key);

        var sb = new StringBuilder();
        sb.Append($"Please open sidebar menu and try to connect to {name} Bluetooth bridge.");
        if (!isLight)
        {
            sb.AppendLine();
            string pin = BridgePin.GenerateBluetooth(name);
            sb.Append($"If asked for PIN please use {pin}");
        }

        await SelmerelNavigation.Current.DisplayAlert(sb.ToString());
    }
}
