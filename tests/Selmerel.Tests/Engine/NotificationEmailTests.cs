using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Tests.Engine;

/// <summary>
/// The batch end notice as NotificationEmailProcessor has NotificationEmailBuilder write it, for a notification
/// whose content the designer's notification editor set to Summary.
/// </summary>
[TestClass]
public class NotificationEmailTests
{
    [TestMethod]
    public void ASummaryBatchNoticeLeavesOutThePerTransferLines()
    {
        var setting = new TransferSetting();
        var info = new TransferMonitoringInfo(setting, false) { Status = JobStatus.Completed };
        var notification = new NotificationEmail { EmailAddresses = "ops@localhost", EmailContentType = EmailContentType.Summary };
        var builder = new NotificationEmailBuilder(new MailSetup { FromAddress = "selmerel@localhost" }, notification);

        var body = builder.BuildBatchEnd([setting], [info], null, "nightly.batch").BodyText;

        StringAssert.Contains(body, string.Format(Strings.TotalTransferstP0n, 1));
        Assert.IsFalse(body.Contains(string.Format(Strings.RecordsReadP0_WrittenP1_ErrorsP2_WarningsP3, 0, 0, 0, 0)), body);
    }

    [TestMethod]
    public void ATransferThatRanAndFailedCountsAsFailedNotAsDidNotRun()
    {
        var done = new TransferSetting();
        var failed = new TransferSetting();
        var infos = new IJobMonitoringInfo[]
        {
            new TransferMonitoringInfo(done, false) { Status = JobStatus.Completed },
            new TransferMonitoringInfo(failed, false) { Status = JobStatus.TerminatedDueToError }
        };
        var notification = new NotificationEmail { EmailAddresses = "ops@localhost", EmailContentType = EmailContentType.Summary };
        var builder = new NotificationEmailBuilder(new MailSetup { FromAddress = "selmerel@localhost" }, notification);

        var body = builder.BuildBatchEnd([done, failed], infos, null, "nightly.batch").BodyText;

        StringAssert.Contains(body, string.Format(Strings.FailedtP0n, 1));
        StringAssert.Contains(body, string.Format(Strings.DidNotRuntP0n, 0));
    }
}
