using global::JaldaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Tests.JaldaLinApp;

[TestClass]
public class BackupTests
{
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
}
