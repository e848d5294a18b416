/*
 * Holds one lazily created navigator that chooses the app's root page. StartSplash loads DMX
 * profiles and localization, then follows the saved app mode to the player, the tool or the splash
 * page. Player and tool pages come from the container and are refused while a bridge is online.
 * They record their mode in preferences, so the next splash start reopens them;
 * SwitchToAppAndStartSplash resets the mode to App. StartApp later puts the core page at the
 * bottom of the stack and pops to it.
 */
using System.Diagnostics;
using Plugin.Maui.DebugRainbows;

namespace JaldaLin;

public class AppNavigation
{
    private const string TAG = "App/AppNavigation";

    private static AppNavigation? _current;

    public static AppNavigation Current => _current ??= new AppNavigation();

    private Microsoft.Maui.Controls.Application CurrentApplication => Microsoft.Maui.Controls.Application.Current!;

    public void StartSplash(BackupConfig? config = null)
    {
        Logger.Info(TAG);

        DmxProfileRepository.Init();

        AppInit.InitLocalization();

        var mode = SelmerelPref.app_mode;

        Logger.Info(TAG, $"App mode: {mode}");

        // Any mode other than Player or Tool falls through to the splash page.
        if (mode == AppMode.Player)
        {
            StartPlayer(prepareUrl: true);
            return;
        }

        if (mode == AppMode.Tool)
        {
            StartTool();
            return;
        }

        var splashPage = new SelmerelSplashPage(config);

        if (CurrentApplication.MainPage == null)
        {
            CurrentApplication.MainPage = new NavigationPage(splashPage);
        }
        else
        {
            // This primarily used for iOS. But using it anyway, prevents a flickering effect in Android, when switcing from player/tool to the Jaldalin.
            var bottom = CurrentApplication.MainPage.Navigation.NavigationStack.FirstOrDefault();
            // The splash page goes in under the current bottom page, which is then removed, so
            // MainPage is kept and only the stack's root changes.
            CurrentApplication.MainPage.Navigation.InsertPageBefore(splashPage, bottom!);
            CurrentApplication.MainPage.Navigation.RemovePage(bottom!);
        }
    }

    private void EnableDebugRainbows(bool shouldUseDebugRainbows)
    {
        var newStyle = new Style(typeof(ContentPage))
        {
            BaseResourceKey = "DebugRainbow",
            ApplyToDerivedTypes = true,
            Setters =
                {
                    new Setter
                    {
                        Property = DebugRainbow.ShowColorsProperty,
                        Value = shouldUseDebugRainbows
                    }
                }
        };

        // ResourceDictionary.Add keys an implicit style by its target type's full name, so an
        // existing ContentPage style is removed first to avoid a duplicate key.
        if (Microsoft.Maui.Controls.Application.Current!.Resources.ContainsKey(typeof(ContentPage).FullName!))
        {
            Microsoft.Maui.Controls.Application.Current.Resources.Remove(typeof(ContentPage).FullName!);
        }

        Microsoft.Maui.Controls.Application.Current.Resources.Add(newStyle);
    }

    public void StartApp()
    {
        Logger.Info(TAG);

        var corePage = new SelmerelCorePage();
        var fakeButtonBarBackgroundColor = Colors.Black;

        var currentBottomPage = CurrentApplication.MainPage!.Navigation.NavigationStack.FirstOrDefault();

        // The core page is inserted at the bottom, and PopToRootAsync removes everything above it
        // without animation, leaving it as the only page.
        CurrentApplication.MainPage!.Navigation.InsertPageBefore(corePage, currentBottomPage!);
        CurrentApplication.MainPage!.Navigation.PopToRootAsync(false);

        CurrentApplication.MainPage!.SetValue(NavigationPage.BarBackgroundColorProperty,
            fakeButtonBarBackgroundColor);
        CurrentApplication.MainPage!.SetValue(NavigationPage.BarTextColorProperty, Colors.White);
    }

    public void StartPlayer(string? url = null, bool prepareUrl = true)
    {
        Logger.Info(TAG);

        // A player that is already on top just opens the new URL; no second page is built.
        if (CurrentApplication.MainPage?.Navigation?.NavigationStack?.LastOrDefault() is IMainPagePlayer iplayer)
        {
            iplayer.OpenUrl(url);
            return;
        }

        var page = CreatePlayerPage(url);
        if (page == null)
            return;

        CurrentApplication.MainPage = page;
    }

    public void StartTool(string? url = null)
    {
        Logger.Info(TAG);

        var page = CreateToolPage(url);
        if (page == null)
            return;

        CurrentApplication.MainPage = page;
    }

    /// <summary>
    /// Returns null when a bridge is online, when the page can't be resolved, or when opening the
    /// URL throws.
    /// </summary>
    private Page? CreatePlayerPage(string? url = null)
    {
        Logger.Info(TAG);

        if (!CheckDisconnected())
            return null;

        var playerPage = SelmerelContainer.Current.Resolve<IMainPagePlayer>();
        if (playerPage == null)
            return null;

        try
        {
            // OpenUrl runs before any preference is written, so if it throws, the saved mode stays
            // unchanged.
            playerPage.OpenUrl(url);
            SelmerelPref.extras_player = true;
            SelmerelPref.app_mode = AppMode.Player;
            SelmerelPref.screen_keepalive = true;
            SelmerelDeviceDisplay.KeepScreenOn = true;

            return new NavigationPage((playerPage as Page)!);
        }
        catch (Exception)
        {
            Debugger.Break();
        }

        return null;
    }

    private Page? CreateToolPage(string? url = null)
    {
        Logger.Info(TAG);

        if (!CheckDisconnected())
            return null;

        var toolPage = SelmerelContainer.Current.Resolve<IScanToolMainPage>();
        if (toolPage == null)
            return null;

        try
        {
            SelmerelPref.extras_tool = true;
            SelmerelPref.app_mode = AppMode.Tool;

            return new NavigationPage((toolPage as Page)!);
        }
        catch (Exception)
        {
            Debugger.Break();
        }

        return null;
    }

    /// <summary>
    /// Returns true only while offline; when online, it shows an alert without awaiting it and
    /// returns false.
    /// </summary>
    private static bool CheckDisconnected()
    {
        if (SystemInfo.Current.IsOnline)
        {
            SelmerelNavigation.Current.DisplayAlert(LocalizationTodo.TODO("Disconnect current bridge first."));
            return false;
        }

        return true;
    }

    public async Task SwitchToAppAndStartSplash()
    {
        Logger.Info(TAG);

        var answer = await SelmerelNavigation.Current.DisplayConfirmationAlert("Are you sure you want get back to the JaldaLin?");
        if (!answer)
            return;

        // The mode is set to App first; otherwise StartSplash would read Player or Tool and reopen
        // that page.
        SelmerelPref.app_mode = AppMode.App;

        StartSplash(new BackupConfig());
    }
}
