using global::JaldaLin;
using global::JaldaLin.Host;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Tests.JaldaLinApp;

/// <summary>
/// Commands the app sends to lights through the developer "simulated bridge", seen as the bridge
/// receives them.
/// </summary>
[TestClass]
public class LightCommandTests
{
    [TestMethod]
    public async Task ALightsBrightnessAndColourReachTheBridge()
    {
        await SimulatedBridge.ConnectAsync();
        // As the program editor sends its program to the light it edits.
        var program = ProgramEntity.Create();
        program.SetDefaultValues();
        program.AddTarget(TargetFactory.Create(10001L));
        program.Brightness = 40;
        program.SetColor(new TrueColor(1f, 0.5f, 0f), 0);

        var sent = await SimulatedBridge.SendAndCaptureAsync(() => CoreService.Current.SendProgramFromEditor(program, true, true), BoxCommandParam.TARGET_UUID, BoxCommandParam.MACRO_W_CHASER);

        Assert.AreEqual(10001L.ToString("X8"), sent[BoxCommandParam.TARGET_UUID]);
        // The program goes as one macro (BoxCommand.CheckForMacro): brightness (param 5) at 40 % of 255, then colour 1 as RGB.
        var macro = sent[BoxCommandParam.MACRO_W_CHASER];
        Assert.AreEqual("66", macro.Substring(16, 2));
        Assert.AreEqual("FF8000", macro.Substring(24, 6));
    }

    [TestMethod]
    public async Task ASceneIsCreatedAndSent()
    {
        await SimulatedBridge.ConnectAsync();
        var light = DataService.Instance.GetLights().First(l => l.Uuid == 10002);
        // A set of the one light, lit in blue (so the set has a last program), as the app makes them.
        var set = SetHelper.CreateSoloTarget(light);
        var blue = ProgramEntity.Create();
        blue.SetDefaultValues();
        blue.SetColor(new TrueColor(0f, 0f, 1f), 0);
        blue.AddTarget(set);
        await SimulatedBridge.SendAndCaptureAsync(() => CoreService.Current.SendProgram(blue), BoxCommandParam.TARGET_BY_SET);

        // As ScenePage saves a new scene of that set and the programs tab places its tile.
        var scene = ProgramEntity.Create();
        scene.FunctionType = ProgramFunction.Scene;
        scene.Name = "show";
        scene.IsTile = true;
        DataService.Instance.SetNewProgram(scene, new[] { new SceneTarget { Target = set, LinkedTile = true } });
        DataService.Instance.SaveNewProgram(DataService.Instance.TakeNewProgram());
        Assert.AreEqual(set.Id, DataService.Instance.GetScenePrograms(scene).Single().SetId);

        // Tapping the scene tile sends it.
        var sent = await SimulatedBridge.SendAndCaptureAsync(() => TransmitProgramHelper.RunTileFunction(scene), BoxCommandParam.TARGET_BY_SET, BoxCommandParam.MACRO_W_CHASER);

        Assert.AreEqual(set.SetAddress.ToString(), sent[BoxCommandParam.TARGET_BY_SET]);
        Assert.AreEqual("0000FF", sent[BoxCommandParam.MACRO_W_CHASER].Substring(24, 6));
    }

    [TestMethod]
    public async Task ALightsDmxAddressIsSet()
    {
        await SimulatedBridge.ConnectAsync();
        // As OneLightPage sends the address entered for one light.
        var sent = await SimulatedBridge.SendAndCaptureAsync(() => LightCommandSender.DmxAddress(10003L, 300), BoxCommandParam.TARGET_UUID, BoxCommandParam.DMX_ADDRESS);

        Assert.AreEqual(10003L.ToString("X8"), sent[BoxCommandParam.TARGET_UUID]);
        Assert.AreEqual("300", sent[BoxCommandParam.DMX_ADDRESS]);
    }

    [TestMethod]
    public async Task MasterBrightnessAtHalfReachesTwoSelectedLights()
    {
        await SimulatedBridge.ConnectAsync();
        // Two one-light sets, then talkback+ off as the sidebar's switch turns it off (the lights
        // are deleted, then the mode changes), then the sets selected as the targets view selects them.
        var sets = new[] { 10003L, 10004L }.Select(uuid => SetHelper.CreateSoloTarget(DataService.Instance.GetLights().First(l => l.Uuid == uuid))).ToList();
        await SetTalkbackAsTheSidebarDoes(false);
        Assert.IsFalse(SelmerelPref.talkbackplus);
        foreach (var set in sets)
            await JaldaLinHost.OnMainThread(() => DataService.Instance.SelectTarget(set).ToList());
        try
        {
            // As the master slider sets 50 % (the brightness tab's throttler): without talkback+
            // each set gets its own command in one batch, its address (param 88) and its level in
            // percent (param 5: 50 % of the sets' 0.99 program brightness).
            var sent = await SimulatedBridge.SendAndCaptureRawAsync(() => JaldaLinHost.OnMainThread(() =>
            {
                new BrightnessTab().SendValue(null, 0.5f);
                return true;
            }), BoxCommandParam.TARGET_BY_SET, BoxCommandParam.BRIGHTNESS);

            foreach (var set in sets)
                StringAssert.Contains(sent, $"s88={set.SetAddress}&s5=50%");
        }
        finally
        {
            foreach (var set in sets)
                await JaldaLinHost.OnMainThread(() => DataService.Instance.SelectTarget(set).ToList());
            await SetTalkbackAsTheSidebarDoes(true);
        }
    }

    /// <summary>What SidebarSettingsView's talkback switch does once the user confirms.</summary>
    private static Task<bool> SetTalkbackAsTheSidebarDoes(bool enabled) => JaldaLinHost.OnMainThread(() =>
    {
        DataService.Instance.DeleteAllLights();
        CoreService.Current.SetTalkback(enabled);
        return true;
    });

    [TestMethod]
    public async Task ALockedLightIsRenamedAndStaysLocked()
    {
        await SimulatedBridge.ConnectAsync();
        var light = new LightEntity
        {
            Uuid = 0x7201, Name = "Spot", ProdId = 1, HwRev = 1, NameReceived = true, NameIsLocked = true,
            UpdatedAt = Environment.TickCount, FirmwareVersionBuildNumber = new FirmwareVersion(5, 10, 2, VersionType.Universal).VersionNumber,
        };
        DataService.Instance.AddLights(new[] { light });

        // As SetEditTalkbackPage renames the light of its one-light set.
        Task<bool> renamed = null;
        var sent = await SimulatedBridge.SendAndCaptureAsync(() => renamed = JaldaLinHost.OnMainThread(() => LightChangeNameHelper.Run(light, "Stage")).Unwrap(), 0x258);

        // The uuid, master PIN 0, then the flags: locked (bit 0), no temporary fixture number (bit 1).
        Assert.AreEqual(0x7201.ToString("x8") + "00000000" + "01", sent[0x258].Substring(0, 18));
        // The light reports its new name, which confirms the rename.
        light.Name = "Stage";
        Assert.IsTrue(await renamed);
    }

    [TestMethod]
    public async Task TheBlackoutPageOpensForTwoLightsOfThreeSetups()
    {
        await SimulatedBridge.ConnectAsync();
        // As a blackout link with three setups comes in and the user configures two selected lights.
        Blackout.Configurations = BlackoutConfiguration.Parse("addr=1,2,3&name=name1,name2,name3");
        try
        {
            var lights = DataService.Instance.GetLights().Where(l => l.Uuid == 10001 || l.Uuid == 10002).ToList();
            var page = await JaldaLinHost.Open(() => new BlackoutLightPage(lights));
            Assert.AreSame(page, JaldaLinHost.CurrentPage);
            await JaldaLinHost.Back();
        }
        finally
        {
            Blackout.Configurations = null;
        }
    }

    [TestMethod]
    public async Task ALightNamePastedPastItsLimitIsRefused()
    {
        JaldaLinHost.Start();
        // As the keyboard pastes a 50-character name into an empty light name field (44 at most):
        // the field keeps its text.
        var text = await JaldaLinHost.OnMainThread(() =>
        {
            var entry = new LightNameEntry();
            entry.SetText(new string('a', 50), false);
            return entry.Text;
        });

        Assert.AreEqual("", text);
    }

    [TestMethod]
    public async Task AGreenShiftOfMinusHundredIsTakenAsTyped()
    {
        JaldaLinHost.Start();
        // As the HSI sheet's green popup (-100 to 100, IntegerValueEntryPopup) takes "-100" typed
        // over 0, then confirmed.
        var value = await JaldaLinHost.OnMainThread(() =>
        {
            var entry = new SelmerelIntegerEntry(-100, 100, -100, 0);
            entry.SetText("-100", false);
            entry.OnCompleted();
            return entry.Value;
        });

        Assert.AreEqual(-100, value);
    }

    [TestMethod]
    public void TheStoredBlackoutAddressShowsForLightsWithDifferentAddresses()
    {
        // As BlackoutLightPage gathers the DMX addresses of two selected lights (they differ), then
        // applies the stored blackout configuration, whose address is the first light's: that
        // address shows, not the default (-1) of mixed values.
        var data = new BlackoutData();
        data.Address.Add(5);
        data.Address.Add(7);
        data.Address.SetValue(5);

        Assert.AreEqual(5, data.Address.Get());
    }

    [TestMethod]
    public async Task OneFanClickChangesTheDmxProfileOnce()
    {
        JaldaLinHost.Start();
        // As DmxConfiguratorPage builds its DMX controls and controller, then the user taps the
        // fan control's On button once.
        var changes = await JaldaLinHost.OnMainThread(() =>
        {
            var grid = new ElementGrid(3);
            var dimmer = new DmxDimmerCurveComboBox();
            var pixels = new DmxPixelsControl();
            var fan = new DmxFanControl();
            var controller = new DmxController(new DmxStrobeControl(), new DmxAddressNumericEntryControl(), new DmxTableComboBox(), null,
                new DmxInputSelectComboBox(), new DmxFailureComboBox(), new DmxAcFailureComboBox(),
                grid.AddElementControls(0, dimmer), dimmer, grid.AddElementControls(1, pixels), pixels,
                grid.AddElementControls(2, fan), fan);
            var fans = new List<DmxFan>();
            controller.ProfileChanged += (p, s, t, f) => fans.Add(f);
            fan.Children.OfType<TextRadioButton>().Last().SendClicked();
            return fans;
        });

        CollectionAssert.AreEqual(new[] { DmxFan.ON }, changes);
    }

    [TestMethod]
    public async Task DisarmingTheTheftAlarmShowsTheDisarmedIcon()
    {
        await SimulatedBridge.ConnectAsync();
        // As the lights page opens for an armed light (product 1 has a theft alarm) and the user taps
        // its alarm button: disarming happens at once, and the icon shows the new state.
        var light = new LightEntity { Uuid = 0x7202, Name = "Armed", ProdId = 1, HwRev = 1, IsArmed = true };
        var icon = await JaldaLinHost.OnMainThread(() =>
        {
            var page = new MultiLightPage(new List<ILight> { light });
            var alarm = Microsoft.Maui.VisualTreeElementExtensions.GetVisualTreeDescendants(page).OfType<SelmerelImageButton>()
                .Single(b => (b.Source as Microsoft.Maui.Controls.FileImageSource)?.File == "icon_alarm_armed.png");
            alarm.TestClick();
            return ((Microsoft.Maui.Controls.FileImageSource)alarm.Source).File;
        });

        Assert.AreEqual("icon_alarm_disarmed.png", icon);
    }

    [TestMethod]
    public async Task ATargetWithoutALastProgramIsSelectedWhileASceneIsEdited()
    {
        JaldaLinHost.Start();
        // As ScenePage lists the targets while an existing scene is edited, and the user taps a target
        // that has no last program.
        var selected = await JaldaLinHost.OnMainThread(() =>
        {
            var scene = ProgramEntity.Create();
            scene.FunctionType = ProgramFunction.Scene;
            DataService.Instance.EditedScene = scene;
            try
            {
                var cell = new SceneTargetCellViewModel(null, TargetFactory.CreateForProduct(1, "Spot"));
                cell.IsSelected = true;
                return cell.IsLastProgramSelected;
            }
            finally
            {
                DataService.Instance.EditedScene = null;
            }
        });

        Assert.IsFalse(selected);
    }

    [TestMethod]
    public async Task ALeaveStandbyTimeShowsOnTheLeaveStandbyLaterButton()
    {
        JaldaLinHost.Start();
        // As the "leave standby later" popup (UTC_ALARM_STANDBY.ON) has stored 7:05, with no
        // enter-standby time set, and the sidebar's standby view is built.
        SelmerelPref.standby_on_mode = 1;
        SelmerelPref.standby_on_hour = 7;
        SelmerelPref.standby_on_minute = 5;
        SelmerelPref.standby_off_mode = 0;
        try
        {
            var texts = await JaldaLinHost.OnMainThread(() =>
            {
                var view = new SidebarEnterStandbyView();
                string Later(int row) => view.Children.OfType<SelmerelButton>()
                    .Single(b => Microsoft.Maui.Controls.Grid.GetRow(b) == row && Microsoft.Maui.Controls.Grid.GetColumn(b) == 2).Text;
                return (leave: Later(0), enter: Later(1));
            });

            Assert.AreEqual(SidebarEnterStandbyView.FormatStandbySchedule(new StandbySchedule { Hour = 7, Minute = 5 }), texts.leave);
            Assert.AreEqual(global::JaldaLin.Localization.Current.brightness_standby_later, texts.enter);
        }
        finally
        {
            SelmerelPref.standby_on_mode = 0;
        }
    }

    [TestMethod]
    public void DrawingATargetKeepsTheCallersCanvasState()
    {
        JaldaLinHost.Start();
        // A caller that saved its state and moved its origin, then draws one target.
        using var bitmap = new SkiaSharp.SKBitmap(400, 400);
        using var canvas = new SkiaSharp.SKCanvas(bitmap);
        canvas.Save();
        canvas.Translate(10, 20);
        var context = new MapDrawContext(canvas, new List<TargetMapModuleType>(), 96, 1, 1);
        MapDraw.DrawTarget(context, TargetFactory.CreateForProduct(1, "Spot"), new SkiaSharp.SKPoint(5, 5), Microsoft.Maui.Graphics.Colors.Gray);

        Assert.AreEqual(2, canvas.SaveCount);
        Assert.AreEqual(10f, canvas.TotalMatrix.TransX);
        Assert.AreEqual(20f, canvas.TotalMatrix.TransY);
    }
}
