using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Licensing;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;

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

    /// <summary>
    /// The in-process server (TransferServerBuilder, as DataflowTests builds it) checks the status its licence manager
    /// sets: after a malformed key has left the licence invalid, a job is refused at its start
    /// (TransferServer.CheckLicensing) with the licence message.
    /// </summary>
    [TestMethod]
    public void AJobIsRefusedWhileTheLicenceIsInvalid()
    {
        // The services that AppInitializer's static constructor gives every program, as DataflowTests sets them.
        JaldaLinContext.Functions = new FunctionManager();
        JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();
        DbProviderInfoSupplier.ProviderInfos = new DbProviderManagerLoaderServer().LoadProviderInfos();
        JaldaLinContext.FSProviders = new FSProviderManager();
        Initialize();
        var server = TransferServerBuilder.BuildInProcTransferServer();
        server.Start();
        try
        {
            Assert.ThrowsException<LicensingException>(() => server.LicenseManager.Register(
                new LicenseKeyRegistrationModel { Key = "ZZZZ-2222-2222-2222-2222-2222-2222-2222", User = "u", Organization = "o" }));
            Assert.AreEqual(LicenseStatus.InvalidLicense, server.LicenseManager.Status);

            var job = new Job(new DataflowDocument(), Path.Combine(_dir, "Items.df"));
            var refusal = Assert.ThrowsException<ServerException>(() => server.JobManager.StartJob(job, new UserInfo(Environment.UserName)));
            Assert.AreEqual(Localizable.Messages.LicenseInvalid.Text, refusal.Message);
        }
        finally
        {
            server.Dispose();
        }
    }
}
