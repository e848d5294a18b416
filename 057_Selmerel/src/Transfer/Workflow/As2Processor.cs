/*
 * Sends one EDI file to a trading partner over AS2. StartTask reads the configured file fully into
 * memory and builds a FileSendRequest with the partner URL, AS2 from/to identifiers, the sender's
 * signing certificate and an optional partner certificate, then hands it to AS2Send.SendFile. A
 * failure is recorded in TaskMonitoringInfo and then rethrown; completion is raised in either
 * case.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Core.Web;
using FileStream = System.IO.FileStream;

namespace Selmerel.Transfer.Workflow;

internal class As2Processor : FileActionProcessorBase
{
    private string from;
    private string to;
    private string url;
    private FilePath CodeSigningCertPath = new FilePath();
    private FilePath LocalPath = new FilePath();
    private FilePath RecipientCertPath = new FilePath();

    public As2Processor(
        WorkflowRuntimeContext context,
        WorkflowItemDataAs2 workflowItemDataAs2
    )
        : base(context, workflowItemDataAs2)
    {
        Data = workflowItemDataAs2;
    }

    private WorkflowItemDataAs2 Data { get; }

    protected override void StartTask()
    {
        try
        {
            // All inputs are read before sending; a missing EDI file or malformed partner URL
            // fails here. A null PartnerCertificateFilePath leaves RecipientCertFilename null
            // through the "?." operator. TimeoutMs 30000 is 30 seconds.
            var fileSendRequest = new FileSendRequest()
            {
                Uri = new Uri(Data.PartnerServerUrl),
                FileName = Data.EDIFilePath.Path,
                FileData = FilePath.ReadAllBytes(Data.EDIFilePath.Path),
                From = Data.AS2From,
                To = Data.AS2To,
                ProxySettings = new WebTestPlugins.AS2Helpers.ProxySettings(),
                TimeoutMs = 30000,
                SigningCertFilename = Data.SenderCertificateFilePath.Path,
                SigningCertPassword = Data.SenderCertificatePassword,
                RecipientCertFilename = Data.PartnerCertificateFilePath?.Path
            };

            WebTestPlugins.AS2Helpers.AS2Send.SendFile(fileSendRequest);
        }
        catch (Exception ex)
        {
            TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
            // The finally block raises completion before the rethrown exception reaches the
            // caller.
            throw;
        }
        finally
        {
            RaiseCompleted();
        }
    }

    /// <summary>
    /// The input record is ignored; every call sends the same configured file.
    /// </summary>
    public void StartTask(RecordObject input)
    {
        StartTask();
    }
}
