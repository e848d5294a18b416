using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Licensing;

namespace Selmerel.Tests.Core;

[TestClass]
public class LicensingTests
{
    private string _dir;

    [TestInitialize]
    public void CreateDirectory() => _dir = Directory.CreateTempSubdirectory("selmerel-licensing-").FullName;

    [TestCleanup]
    public void DeleteDirectory() => Directory.Delete(_dir, true);

    private LicenseManagerNetCore Initialize()
    {
        var lm = new LicenseManagerNetCore();
        JaldaLinContext.Client.LicenseManager = lm;
        lm.Initialize("Selmerel", "10.0", Path.Combine(_dir, "Lorlavia.lic"), Path.Combine(_dir, "LicenseActivationTracker"));
        return lm;
    }

    [TestMethod]
    public void AMissingLicenceFileStartsTheFourteenDayTrial()
    {
        var lm = Initialize();

        Assert.AreEqual(LicenseStatus.RestrictedTrial, lm.Status);
        Assert.IsTrue(lm.IsTrial);
        Assert.IsTrue(File.Exists(Path.Combine(_dir, "Lorlavia.lic")));
        var trialEnd = lm.CurrentLicensingInfo.TrialPeriod;
        Assert.IsTrue(Math.Abs((trialEnd - DateTime.Now.AddDays(LicenseManagerNetCore.TRIAL_DAYS)).TotalMinutes) < 5, $"trial ends {trialEnd}");
    }

    [TestMethod]
    public void AMalformedKeyIsRefused()
    {
        var lm = Initialize();

        Assert.ThrowsException<LicensingException>(() =>
            lm.Register(new LicenseKeyRegistrationModel { Key = "ZZZZ-2222-2222-2222-2222-2222-2222-2222", User = "u", Organization = "o" }));
        Assert.AreEqual(LicenseStatus.InvalidLicense, lm.Status);
        Assert.IsTrue(string.IsNullOrEmpty(lm.SerialNumber));
    }
}
