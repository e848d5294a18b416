/*
 * Sidebar list of app settings, each control tied to a SelmerelPref value or to a service. Changes
 * to font scale, small tiles, page names, UI idiom, language and factory reset reopen the splash
 * page, while simple toggles just write their preference. Refresh re-syncs switch states and
 * button texts from the preferences and runs in the constructor, together with RefreshIdiomButton
 * and RefreshLanguageButton. Developer mode adds the font size and firmware page entries and
 * forces both extras buttons visible.
 */
using System;
using System.Threading.Tasks;
using JaldaLin.Keypad;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class SidebarSettingsView : SidebarVerticalStackLayout
{
    /// <summary>
    /// Owner of the sidebar; its RefreshViews is called after the talkback setting or the RF region
    /// changes.
    /// </summary>
    private readonly ISidebarContainer _container;

    /// <summary>
    /// Gets a touch handler instead of a Toggled handler; see TalkbackSwitchTouchActionHandler.
    /// </summary>
    private readonly SwitchWithLabelTouch _talkback;
    private readonly SwitchWithLabel _keepAlive;

    private readonly SelmerelButton _updateButton;

    private readonly SelmerelButton _idiomButton;
    private readonly SelmerelButton _languageButton;

    private readonly SwitchWithLabel _noAutoBpm;

    private readonly SidebarButton _rfRegionButton;

    private readonly SelmerelButton _extrasToolButton;
    private readonly SelmerelButton _extrasPlayerButton;

    public SidebarSettingsView(ISidebarContainer container)
    {
        _container = container;
        _talkback = new SwitchWithLabelTouch(
            Localization.Current.sidebar_talkback_plus,
            SelmerelPref.talkbackplus,
            TalkbackSwitchTouchActionHandler);
        Children.Add(_talkback);
        // Toggling writes the preference and applies KeepScreenOn at once through
        // KeepaliveSwitchToggledHandler.
        _keepAlive = new SwitchWithLabel(Localization.Current.sidebar_keep_screen_on, SelmerelPref.screen_keepalive);
        _keepAlive.Switch.Toggled += KeepaliveSwitchToggledHandler;
        Children.Add(_keepAlive);
        // The placeholder text is replaced by Refresh, which picks the label from the talkbackplus
        // preference.
        _updateButton = new SidebarButton {Text = "---"};
        _updateButton.Clicked += UpdateButtonHandler;
        Children.Add(_updateButton);
        var quickstart = new SidebarButton {Text = Localization.Current.sidebar_show_quickstart};
        quickstart.Clicked += QuickstartButtonHandler;
        Children.Add(quickstart);
        var factoryReset = new SidebarButton {Text = AppInfo.ToNext(Localization.Current.sidebar_factory_reset)};
        factoryReset.Clicked += FactoryResetButtonHandler;
        Children.Add(factoryReset);
        var backupAndRestore = new SidebarButton {Text = Localization.Current.sidebar_backup_and_restore};
        backupAndRestore.Clicked += BackupAndRestoreButtonHandler;
        Children.Add(backupAndRestore);
        // Text is "title (region name)". Refresh rebuilds the same string, so the button follows a
        // region change.
        _rfRegionButton = new SidebarButton
        {
            Text = Localization.Current.rf_region_popup_title + " (" +
                   RadioFreqRegionTools.GetRegionName(SelmerelPref.sp_rf_region) + ")"
        };
        _rfRegionButton.Clicked += ChangeRegionButtonHandler;
        Children.Add(_rfRegionButton);

        _idiomButton = new SidebarButton();
        _idiomButton.Clicked += IdiomButtonClickedHandler;
        Children.Add(_idiomButton);

        _languageButton = new SidebarButton();
        _languageButton.Clicked += LanguageButtonClickedHandler;
        Children.Add(_languageButton);

        var fontSize = new SidebarButton()
        {
            Text = "Font Size",
            IsVisible = SystemInfo.Current.DeveloperMode
        };
        fontSize.Clicked += FontsizeButtonOnClickedHandler;
        Children.Add(fontSize);

        // Shown on when the preference is set or the bridge is not a box, and the touch handler
        // ignores taps on non-box bridges. Refresh in this constructor then overwrites the state
        // with TapSyncHelper.NoAutoBpm.
        bool on = SelmerelPref.no_auto_bpm || !BridgeData.Current.IsBox();
        _noAutoBpm = new SwitchWithLabel(Localization.Current.sidebar_disable_auto_bpm, on);
        // A transparent box with a TouchEffect, added into the _noAutoBpm layout, receives the
        // taps handled by NoAutoBpmSwitchTouchActionHandler.
        var noAutoBpmTouchBox = new BoxView {BackgroundColor = Colors.Transparent};
        var noAutoBpmEffect = new TouchEffect();
        noAutoBpmTouchBox.Effects.Add(noAutoBpmEffect);
        noAutoBpmEffect.TouchAction += NoAutoBpmSwitchTouchActionHandler;
        _noAutoBpm.Children_Add(noAutoBpmTouchBox, 1, 0);
        Children.Add(_noAutoBpm);

        var sceneDeletesTargetSelection =
            new SwitchWithLabel(Localization.Current.sidebar_scene_deletes_target_selection,
                SelmerelPref.scene_deletes_target_selection);
        sceneDeletesTargetSelection.Switch.Toggled += SceneDeletesTargetSelectionSwitchToggledHandler;
        Children.Add(sceneDeletesTargetSelection);

        var lockOrientation = new SwitchWithLabel("Lock UI Orientation", SelmerelPref.lock_orientation);
        lockOrientation.Switch.Toggled += LockOrientationToggledHandler;
        Children.Add(lockOrientation);

        var small_tiles = new SwitchWithLabel("Small Tiles", SelmerelPref.small_tiles);
        small_tiles.Switch.Toggled += SmallTilesToggledHandler;
        Children.Add(small_tiles);

        var name_pages = new SwitchWithLabel("Name Pages", SelmerelPref.name_pages);
        name_pages.Switch.Toggled += NamePagesToggledHandler;
        Children.Add(name_pages);

        // The firmware page v2 switch is only created when developer mode is on at construction
        // time.
        if (SystemInfo.Current.DeveloperMode)
        {
            var lightsFirmwareUpdatePageV2 =
                new SwitchWithLabel("Lights firmware update page v2", SelmerelPref.lights_firmware_page_v2);
            lightsFirmwareUpdatePageV2.Switch.Toggled += LightsFirmwareUpdatePageV2ToggledHandler;
            Children.Add(lightsFirmwareUpdatePageV2);
        }

        Children.Add(new SidebarRemoteControlButton());

        _extrasPlayerButton = new SidebarButton {Text = "Exhibition Player"};
        _extrasPlayerButton.Clicked += ExtrasPlayerClickedHandler;
        Children.Add(_extrasPlayerButton);

        _extrasToolButton = new SidebarButton {Text = "Scan Tool"};
        _extrasToolButton.Clicked += ExtrasToolClickedHandler;
        Children.Add(_extrasToolButton);

        // Refresh must run after every control above exists, because it writes to the switches and
        // buttons those fields hold.
        Refresh();

        RefreshIdiomButton();


        RefreshLanguageButton();
    }

    /// <summary>
    /// Each choice stores the scale factor and reopens the splash page at once, without the 300 ms
    /// delay that StartSplash adds.
    /// </summary>
    private async void FontsizeButtonOnClickedHandler(object sender, EventArgs e)
    {
        await SelmerelNavigation.Current.CreateActionSheet()
            .SetTitle("scale factor")
            .AddCancel()
            .AddItem("80%", () => SetFontSize(0.8f))
            .AddItem("100%", () => SetFontSize(1.0f))
            .AddItem("125%", () => SetFontSize(1.25f))
            .AddItem("150%", () => SetFontSize(1.5f))
            .AddItem("175%", () => SetFontSize(1.75f))
            .AddItem("200%", () => SetFontSize(2.0f))
            .Display();
    }

    private void SetFontSize(float size)
    {
        SelmerelPref.ScaleFactor = size;
        AppNavigation.Current.StartSplash(null);
    }

    private void ExtrasPlayerClickedHandler(object sender, EventArgs e)
    {
        AppNavigation.Current.StartPlayer(null, true);
    }

    private void ExtrasToolClickedHandler(object sender, EventArgs e)
    {
        AppNavigation.Current.StartTool(null);
    }

    private void LightsFirmwareUpdatePageV2ToggledHandler(object sender, ToggledEventArgs e)
    {
        SelmerelPref.lights_firmware_page_v2 = e.Value;
    }

    /// <summary>
    /// Small tiles, page names, idiom and language all store their value and then restart through
    /// StartSplash with no config.
    /// </summary>
    private void SmallTilesToggledHandler(object sender, ToggledEventArgs e)
    {
        GridConfiguration.SetSmallTiles(e.Value);
        StartSplash();
    }

    private void NamePagesToggledHandler(object sender, ToggledEventArgs e)
    {
        SelmerelPref.name_pages = e.Value;
        StartSplash();
    }

    /// <summary>
    /// The orientation lock is applied right away through the native service, with no restart.
    /// </summary>
    private void LockOrientationToggledHandler(object sender, ToggledEventArgs e)
    {
        SelmerelPref.lock_orientation = e.Value;
        SelmerelContainer.Current.Resolve<INativeService>().SetOrientationLock(SelmerelPref.lock_orientation);
    }

    /// <summary>
    /// Acts on release only. When the core requires talkback, the tap is ignored, and a debugger
    /// break marks the case where the switch is off at that point. Otherwise the title and message
    /// are chosen for enabling or disabling. Example: switch off and OK pressed leads to
    /// DeleteAllLights, then SetTalkback(true), then a container refresh.
    /// </summary>
    private async void TalkbackSwitchTouchActionHandler(object sender, TouchActionEventArgs e)
    {
        if (e.Type != TouchActionType.Released)
            return;
        if (CoreService.Current.TalkbackRequired())
        {
            if (!_talkback.Switch.IsToggled)
                System.Diagnostics.Debugger.Break();
            return;
        }

        string title = SelmerelPref.talkbackplus
            ? Localization.Current.sidebar_talkback_title_disable
            : Localization.Current.sidebar_talkback_title_enable;
        string message = SelmerelPref.talkbackplus
            ? Localization.Current.sidebar_talkback_message_disable
            : Localization.Current.sidebar_talkback_message_enable;
        if (!await SelmerelNavigation.Current.CreateAlert()
                .SetTitle(title)
                .SetMessage(message)
                .DisplayConfirmationOkCancel())
            return;
        DataService.Instance.DeleteAllLights();
        // The new talkback value is the inverse of the switch state, which Refresh keeps equal to
        // the preference.
        CoreService.Current.SetTalkback(!_talkback.Switch.IsToggled);
        _container.RefreshViews();
    }

    private void KeepaliveSwitchToggledHandler(object sender, ToggledEventArgs e)
    {
        SelmerelPref.screen_keepalive = e.Value;
        SelmerelDeviceDisplay.KeepScreenOn = e.Value;
    }

    /// <summary>
    /// With talkbackplus, the update page opens directly. Otherwise the offline check may stop
    /// here, and the legacy update page opens only after the warning is confirmed.
    /// </summary>
    private async void UpdateButtonHandler(object sender, EventArgs e)
    {
        if (SelmerelPref.talkbackplus)
        {
            await SelmerelNavigation.Current.PushAsync(new UpdatePage());
        }
        else
        {
            if (AppModeHelper.CheckForOfflineMode())
                return;
            var confirmed =
                await SelmerelNavigation.Current.DisplayConfirmationAlert(
                    "WARNING!\n\nThis feature should only be used if instructed to do so by an authorized service centre.\nWrong use can damage the lights irreparably.\n\nAre you sure you want to continue?");
            if (!confirmed)
                return;
            await SelmerelNavigation.Current.PushAsync(new LegacyUpdateStartPage());
        }
    }

    /// <summary>
    /// Hint tracking is reset before tab 2 is shown. The hint then depends on the bridge:
    /// OpenLauncher when connected, otherwise ConnectBridge anchored at the hamburger.
    /// </summary>
    private void QuickstartButtonHandler(object sender, EventArgs e)
    {
        HintsTracking.Reset(true);
        SelmerelNavigation.Current.ShowTab(2);
        if (BridgeData.Current.IsConnected)
            SelmerelNavigation.Current.ShowHint(Hint.OpenLauncher);
        else
            SelmerelNavigation.Current.ShowHint(Hint.ConnectBridge, HintAnchors.Hamburger);
    }

    private async void FactoryResetButtonHandler(object sender, EventArgs e)
    {
        if (!await SelmerelNavigation.Current.CreateAlert()
                .SetMessage(AppInfo.ToNext(Localization.Current.sidebar_factory_reset_description))
                .DisplayConfirmationOkCancel())
            return;
        // Prefs and both filters are cleared before the splash page reloads everything (ALL) from
        // the bundled settings.
        SelmerelPref.ResetTodo();
        DataService.Instance.LightFilter.ResetFilter();
        DataService.Instance.TargetFilter.ResetFilter();
        // LoadMode ALL matches the BackupConfig default. Path stays null, so a restore from this
        // config reads the bundled settings resource.
        var config = new BackupConfig {LoadMode = BackupMode.ALL};
        StartSplash(config);
    }

    private void BackupAndRestoreButtonHandler(object sender, EventArgs e)
    {
        BackupUI.ShowBackupAndRestorePage(null);
    }

    /// <summary>
    /// Only an OK result continues. When online, the bridge is disconnected without awaiting, and
    /// then the container views refresh.
    /// </summary>
    private async void ChangeRegionButtonHandler(object sender, EventArgs e)
    {
        var result = await RadioFreqRegionTools.ShowPopup();
        if (result != PopupResult.OK)
            return;
        if (SystemInfo.Current.IsOnline)
            BridgeService.Current.Disconnect();
        _container.RefreshViews();
    }

    private async void IdiomButtonClickedHandler(object sender, EventArgs e)
    {
        await SelmerelNavigation.Current.CreateActionSheet()
            .SetTitle("UI")
            .AddCancel()
            .AddItem("Auto", () => SetDeviceIdiom(SelmerelDeviceIdiom.Auto))
            .AddItem("Phone", () => SetDeviceIdiom(SelmerelDeviceIdiom.Phone))
            .AddItem("Tablet", () => SetDeviceIdiom(SelmerelDeviceIdiom.Tablet))
            .Display();
    }


    /// <summary>
    /// Picking the idiom already stored does nothing, so no restart happens; SetLanguage follows
    /// the same rule.
    /// </summary>
    void SetDeviceIdiom(SelmerelDeviceIdiom deviceIdiom)
    {
        if (deviceIdiom == SelmerelPref.device_idiom)
            return;
        SelmerelPref.device_idiom = deviceIdiom;
        StartSplash();
    }

    private void RefreshIdiomButton()
    {
        var phoneText = "Phone";
        var tabletText = "Tablet";

        SelmerelDeviceIdiom di = SelmerelPref.device_idiom;
        string text, mode;
        // In Auto mode the label shows the idiom the device reports, marked "auto".
        if (di == SelmerelDeviceIdiom.Auto)
        {
            text = SystemInfo.Current.IsPhone ? phoneText : tabletText;
            mode = "auto";
        }
        else
        {
            text = di == SelmerelDeviceIdiom.Phone ? phoneText : tabletText;
            mode = "manual";
        }

        // Example: Tablet chosen by hand gives "UI: Tablet (manual)", and Auto on a phone gives
        // "UI: Phone (auto)".
        string result = $"UI: {text} ({mode})";
        _idiomButton.Text = result;
    }

    /// <summary>
    /// Auto clears the stored id; each other item stores a two-letter code that SetLanguage
    /// compares before restarting.
    /// </summary>
    private async void LanguageButtonClickedHandler(object sender, EventArgs e)
    {
        await SelmerelNavigation.Current.CreateActionSheet()
            .SetTitle("Language")
            .AddCancel()
            .AddItem("Auto", () => SetLanguage(""))
            .AddItem("English", () => SetLanguage("en"))
            .AddItem("German", () => SetLanguage("de"))
            .AddItem("French", () => SetLanguage("fr"))
            .AddItem("Spain", () => SetLanguage("es"))
            .AddItem("Russian", () => SetLanguage("ru"))
            .AddItem("Chinese", () => SetLanguage("zh"))
            .AddItem("Japanese", () => SetLanguage("ja"))
            .Display();
    }

    private void SetLanguage(string id)
    {
        if (SelmerelPref.last_selected_language == id)
            return;
        SelmerelPref.last_selected_language = id;
        StartSplash();
    }

    /// <summary>
    /// The shown name comes from the active Localization ID, not from the stored preference, so in
    /// auto mode it names the language actually in use. An ID outside the seven cases leaves the
    /// name empty. Example: nothing stored and ID "de" shows German with the auto marker.
    /// </summary>
    private void RefreshLanguageButton()
    {
        bool auto = string.IsNullOrEmpty(SelmerelPref.last_selected_language);
        string autoText = auto ? " (auto)" : "";

        string selectedLanguage = "";
        switch (Localization.Current.ID)
        {
            case "en":
                selectedLanguage = "English";
                break;
            case "de":
                selectedLanguage = "German";
                break;
            case "fr":
                selectedLanguage = "French";
                break;
            case "es":
                selectedLanguage = "Spain";
                break;
            case "ru":
                selectedLanguage = "Russian";
                break;
            case "zh":
                selectedLanguage = "Chinese";
                break;
            case "ja":
                selectedLanguage = "Japanese";
                break;
        }

        _languageButton.Text = $"Language: {selectedLanguage} {autoText}";
    }

    /// <summary>
    /// Acts on release, and only for a box bridge. The switch is flipped by hand, and the new value
    /// goes to both the preference and TapSyncHelper, which Refresh reads back.
    /// </summary>
    private void NoAutoBpmSwitchTouchActionHandler(object sender, TouchActionEventArgs args)
    {
        if (args.Type != TouchActionType.Released)
            return;
        if (!BridgeData.Current.IsBox())
            return;
        _noAutoBpm.Switch.IsToggled = !_noAutoBpm.Switch.IsToggled;
        bool v = _noAutoBpm.Switch.IsToggled;
        SelmerelPref.no_auto_bpm = v;
        TapSyncHelper.NoAutoBpm = v;
    }

    private void SceneDeletesTargetSelectionSwitchToggledHandler(object sender, ToggledEventArgs e)
    {
        SelmerelPref.scene_deletes_target_selection = e.Value;
    }

    /// <summary>
    /// Waits 300 ms before reopening the splash page. A null config is the default, and only the
    /// factory reset passes one.
    /// </summary>
    private async void StartSplash(BackupConfig config = null)
    {
        await Task.Delay(300);
        AppNavigation.Current.StartSplash(config);
    }

    public void Refresh()
    {
        _noAutoBpm.Switch.IsToggled = TapSyncHelper.NoAutoBpm;
        // The stored keep-alive value is applied to both the display and the switch in one chained
        // assignment.
        _keepAlive.Switch.IsToggled = SelmerelDeviceDisplay.KeepScreenOn = SelmerelPref.screen_keepalive;
        _talkback.Switch.IsToggled = SelmerelPref.talkbackplus;
        _rfRegionButton.Text = Localization.Current.rf_region_popup_title + " (" +
                               RadioFreqRegionTools.GetRegionName(SelmerelPref.sp_rf_region) + ")";
        _updateButton.Text = SelmerelPref.talkbackplus
            ? Localization.Current.sidebar_lights_background_update
            : Localization.Current.sidebar_update_lights;
        bool player = SelmerelPref.extras_player;
        bool tool = SelmerelPref.extras_tool;
        // Developer mode shows both extras buttons regardless of the preferences.
        if (SystemInfo.Current.DeveloperMode)
            player = tool = true;
        _extrasPlayerButton.IsVisible = player;
        _extrasToolButton.IsVisible = tool;
    }
}
