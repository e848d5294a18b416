using global::JaldaLin;
using global::JaldaLin.Host;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Tests.JaldaLinApp;

[TestClass]
public class BackupTests
{
    [TestMethod]
    public void AtFirstStartTheBundledSettingsAreRestoredAndTheCorePageShows()
    {
        // The host opens the app as the phone does: on a fresh database the splash restores the
        // bundled settings.jaldalin, then hands over to the core page.
        JaldaLinHost.Start();

        // What the app showed until its core page: the pages, no alert or error.
        var shown = JaldaLinHost.History.TakeWhile(s => s != "page: SelmerelCorePage").ToList();
        CollectionAssert.AreEqual(new[] { "page: SelmerelSplashPage" }, shown, string.Join(" | ", JaldaLinHost.History));
        Assert.IsInstanceOfType<SelmerelCorePage>(JaldaLinHost.CurrentPage);
    }

    [TestMethod]
    public void SettingsAreBackedUpAndRestored()
    {
        JaldaLinHost.Start();
        var path = Path.Combine(JaldaLinHost.Dir, "settings.jaldalin");
        SelmerelPref.dmx_address = 17;
        SelmerelPref.sp_expert_mode = true;
        SelmerelPref.sp_master_brightness = 0.5f;
        var written = BackupManager.CreateBackup(path, "before show");

        SelmerelPref.dmx_address = 1;
        SelmerelPref.sp_expert_mode = false;
        SelmerelPref.sp_master_brightness = 1f;
        BackupInfo info;
        using (var file = File.OpenRead(path))
            info = BackupManager.ReadXml(file, BackupMode.SETTINGS | BackupMode.BRIGHTNESS);

        Assert.AreEqual("before show", info.Name);
        Assert.AreEqual(written.timestamp, info.Timestamp);
        Assert.AreEqual(17, SelmerelPref.dmx_address);
        Assert.IsTrue(SelmerelPref.sp_expert_mode);
        Assert.AreEqual(0.5f, SelmerelPref.sp_master_brightness, 0.01f);
    }

    [TestMethod]
    public void AFileThatIsNoBackupIsNotRestored()
    {
        JaldaLinHost.Start();
        using var stream = new MemoryStream("<settings/>"u8.ToArray());
        Assert.ThrowsException<InvalidOperationException>(() => BackupManager.ReadXml(stream, BackupMode.ALL));
    }

    [TestMethod]
    public async Task ThePassControlGiverPageOpens()
    {
        JaldaLinHost.Start();
        var before = JaldaLinHost.History.Count;

        // As the sidebar's "Give Control" opens it: the page makes its BLE peer scanner (the
        // factory's Bluetooth scanner for the pass-control scan) and its BLE sender (a BleController
        // on the app's GATT peripheral). Shown, it backs up the setup to send; this phone has no
        // Bluetooth adapter, so it finds no peer.
        var page = await JaldaLinHost.Open(() => new PassControlGiverPage());
        try
        {
            await Task.Delay(2000);
            Assert.AreSame(page, JaldaLinHost.CurrentPage);
            var shown = JaldaLinHost.History.Skip(before).ToList();
            CollectionAssert.AreEqual(new[] { "page: PassControlGiverPage" }, shown, string.Join(" | ", shown));
            Assert.IsTrue(File.Exists(SelmerelFileTools.GetPassOnControlPath(true)));
        }
        finally
        {
            await JaldaLinHost.Back();
        }
    }

    [TestMethod]
    public async Task ThePassControlTakerPageOpensAndAdvertises()
    {
        JaldaLinHost.Start();
        var before = JaldaLinHost.History.Count;

        // As the sidebar's "Take Control" opens it: a UDP advertiser with the phone's Wi-Fi address
        // (none: this phone is not on Wi-Fi) and a BLE peer server (the app's GATT server). A second
        // after it shows, it advertises over BLE (this phone has no adapter: the start fails through
        // the advertise callback) and, holding a multicast lock, over UDP; no peer connects.
        var page = await JaldaLinHost.Open(() => new PassControlTakerPage());
        try
        {
            await Task.Delay(2500);
            Assert.AreSame(page, JaldaLinHost.CurrentPage);
            var shown = JaldaLinHost.History.Skip(before).ToList();
            CollectionAssert.AreEqual(new[] { "page: PassControlTakerPage" }, shown, string.Join(" | ", shown));
            var texts = await JaldaLinHost.OnMainThread(() => page.GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text).ToList());
            CollectionAssert.Contains(texts, "Ready to take");
        }
        finally
        {
            await JaldaLinHost.Back();
        }
    }
}
