/*
 * Runs a preview or visualization of one dataflow action as a server job and polls it to
 * completion. GetData and GetVisualizeData each start a job with PreviewSettings and poll
 * monitoring info, sleeping longer as time passes and raising progress. They end the job when a
 * stop is requested or the server disconnects, then page results back. Records go to
 * ProcessPreviewData and BuildDataSet, and visualization chunks are written to a temp file.
 * Subclasses supply the request builders, page handlers, ProcessName and BuildDataSet, and
 * StartTime is shared by both runs and the sleep schedule.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Visualization;
using System.Globalization;

namespace Selmerel.Transfer.UiSupport;

public abstract class DataflowViewEngineBase : DataPreviewEngine
{
    public readonly DataPreviewSettings PreviewSettings;
    private DateTime StartTime;

    /// <summary>
    /// Uses the protected base constructors, so no transfer setting exists: the view type stays
    /// Unknown and view-type saves do nothing.
    /// </summary>
    protected DataflowViewEngineBase(DataflowDocument document, string actionName, DataPreviewType previewType,
        bool recordsWithMessagesOnly = false)
    {
        PreviewSettings = new DataPreviewSettings
        {
            ActionName = actionName,
            PreviewType = previewType,
            RecordsWithMessagesOnly = recordsWithMessagesOnly,
            LoadSourceFromPreviewCache = document.DataPreviewSettings?.LoadSourceFromPreviewCache ?? false
        };
        Document = document;
    }
    
    /// <summary>
    /// Evaluated on every access: the client's preview server when one is set, otherwise the proxy
    /// of the current tenant's instance.
    /// </summary>
    private ITransferServerProxy Server =>
        JaldaLinContext.Client.Servers.Preview ??
        JaldaLinContext.GetInstance(TenantContext.TenantName).Proxy;

    protected abstract string ProcessName { get; set; }
    
    public DataflowDocument Document { get; set; }

    public override string Caption
    {
        get
        {
            // GetVisualizeViewData clears IsReturningRecords, so visualization captions leave out
            // record counts, which RetrieveVisualizeOutput never adds up.
            if (!IsReturningRecords)
            {
                return string.Format(CultureInfo.CurrentCulture, Messages.P2ForActionP0_DurationP1.Text,
                    PreviewSettings.ActionName, Duration,
                    ProcessName) + ". " +
                       WarningSpecialCase();
            }

            return string.Format(CultureInfo.CurrentCulture, Messages.P4ForActionP0_TotalRecordsP1_RecordsWithErrorsP2_DurationP3.Text,
                PreviewSettings.ActionName, TotalRecords.ToString(Strings._0),
                RecordsWithErrors.ToString(Strings._0), Duration, ProcessName) + ". " + WarningSpecialCase();
        }
    }

    protected abstract PreviewDataRequest BuildPreviewRequest(long id);
    protected abstract PreviewVisualizeRequest BuildVisualizeRequest(long id);

    protected abstract void ProcessPreviewData(PreviewResponse previewData);

    protected abstract void ProcessVisualizeData(VisualizeResponse previewData);

    protected override AObject GetData()
    {
        if (Server is null)
        {
            throw new TransferException(Messages.NoServerFoundToRunPreviewJob.Text);
        }

        // Re-read on every run, so a changed stored count applies to the next job.
        // WarningSpecialCase also reads this value.
        PreviewSettings.MaxRecordsToProcess = PreviewRecordCount;

        var job = LorlaviaArchive.CreateJob(new JobSettings
        {
            Document = Document,
            FilePath = Document.Name,
            IsPreview = true,
            PreviewSettings = PreviewSettings
        });

        job.JobOptions.PushdownOption = PushdownOption;

        // When the created job carries no archive, the open project's context and path are
        // attached instead. Both stay null if there is no project controller.
        if (job.ArchiveBytes == null && job.Archive == null)
        {
            job.Archive = JaldaLinContext.ProjectController?.GetProjectContext();
            job.ArchivePath = JaldaLinContext.ProjectController?.CurrentProjectPath;
        }
        
        job.TraceWriter = new TraceWriterCollection(job, TraceItems);
        
        var id = Server.StartPreviewJob(job);
        StartTime = DateTime.Now;
        
        ErrorInfo terminateMessage = null;
        DataflowMonitoringInfo info = null;
        // Checks for a stop or lost connection before each poll, so a termination ends the job on
        // the server and then throws. Otherwise the loop ends once the reported status has run,
        // and a job-side error is thrown instead of reading output.
        do
        {
            if (StopRequested || !Server.IsConnected)
            {
                Server.TerminatePreviewJob(id);
                terminateMessage = new ErrorInfo(GetPReviewTerminatedMessage());
                break;
            }

            var request = new MonitoringRequestInfo { ProcessId = id };
            info = Server.GetPreviewJobMonitoringInfo(request) as DataflowMonitoringInfo;
            RaiseProgressEvent(info.RecordsRead);
            Thread.Sleep(GetSleepMiliseconds());
        } while (!info.Status.HasRun());

        if (terminateMessage is not null)
        {
            throw new TransferException(terminateMessage);
        }
        if (info.ErrorInfo is { })
        {
            throw new TransferException(info.ErrorInfo);
        }

        RetrievePreviewOutput(id);

        return BuildDataSet();
    }

    protected override string GetVisualizeData()
    {
        if (Server is null)
        {
            throw new TransferException(Messages.NoServerFoundToRunPreviewJob.Text);
        }

        PreviewSettings.MaxRecordsToProcess = PreviewRecordCount;

        var job = new Job(Document, Document.Name, null,true)
        {
            IsPreview = true,
            PreviewSettings = PreviewSettings
        };
        job.TraceWriter = new TraceWriterCollection(job, TraceItems);
        var id = Server.StartPreviewJob(job);
        StartTime = DateTime.Now;

        var visualizationTerminated = false;
        ErrorInfo terminateMessage = null;
        DataflowMonitoringInfo info = null;
        // The action named in PreviewSettings must support visualization, and its file extension
        // names the temp file that receives the output.
        var visualization = Document.Actions[PreviewSettings.ActionName].ItemData as ISupportsVisualization;
        var visualizationTempFile = TempFileManager.GetTempFileName("VisualizationTempFile", visualization.FileExtension);

        do
        {
            // Unlike GetData, an application shutdown also ends the job here.
            if (StopRequested || JaldaLinContext.TerminationRequested || !Server.IsConnected)
            {
                visualizationTerminated = true;
                Server.TerminatePreviewJob(id);
                terminateMessage = new ErrorInfo(GetPReviewTerminatedMessage());
                break;
            }

            var request = new MonitoringRequestInfo { ProcessId = id };
            info = Server.GetPreviewJobMonitoringInfo(request) as DataflowMonitoringInfo;
            RaiseProgressEvent(info.RecordsRead);
            Thread.Sleep(GetSleepMiliseconds());
        } while (!info.Status.HasRun() && !visualizationTerminated);

        if (terminateMessage is not null)
        {
            throw new TransferException(terminateMessage);
        }

        if (info?.ErrorInfo is { })
        {
            throw new TransferException(info.ErrorInfo);
        }

        RetrieveVisualizeOutput(id, visualizationTempFile);

        return visualizationTempFile;
    }

    private string GetPReviewTerminatedMessage()
    {
        if (StopRequested)
        {
            return "Preview job was terminated by user.";
        }

        if (JaldaLinContext.TerminationRequested)
        {
            return "Preview job was terminated. Application is closing.";
        }

        if (!Server.IsConnected)
        {
            return "Preview job was terminated. Server is no longer running.";
        }

        return "Preview job was terminated. Reason unknown.";
    }

    /// <summary>
    /// Picks the poll interval from the time since the job started: under 1 s gives 50 ms, under 10
    /// s gives 100 ms, under 100 s gives 1000 ms, and later gives 2000 ms. For example, 30 s after
    /// start the loop sleeps 1000 ms.
    /// </summary>
    public int GetSleepMiliseconds()
    {
        int sleepMiliseconds;
        var totalMilliseconds = (DateTime.Now - StartTime).TotalMilliseconds;
        if (totalMilliseconds < 1000)
        {
            sleepMiliseconds = 50;
        }
        else if (totalMilliseconds < 10000)
        {
            sleepMiliseconds = 100;
        }
        else if (totalMilliseconds < 100000)
        {
            sleepMiliseconds = 1000;
        }
        else
        {
            sleepMiliseconds = 2000;
        }

        return sleepMiliseconds;
    }

    /// <summary>
    /// Pulls result pages until the server reports no more records or returns null, then disposes
    /// the job. TotalRecords counts the rows of all pages, so pages of 50 and 20 rows give 70, and
    /// only the last page's column options are kept.
    /// </summary>
    private void RetrievePreviewOutput(long id)
    {
        TotalRecords = 0;
        PreviewResponse response;
        do
        {
            var request = BuildPreviewRequest(id);
            response = Server.GetPreviewData(request);
            if (response is null)
            {
                break;
            }

            PreviewColumnOptions = response.ColumnOptions;
            ProcessPreviewData(response);
            TotalRecords += response.Data?.rows?.Count ?? 0;
        } while (response.MoreRecords);

        Server.DisposePreviewJob(id);
    }

    private void RetrieveVisualizeOutput(long id, string VisualizationTempFile)
    {
        TotalRecords = 0;

        try
        {
            using (var fileStream = CPFileStream.CreateWrite(VisualizationTempFile))
            using (var binaryWriter = new BinaryWriter(fileStream))
            {
                VisualizeResponse response;

                do
                {
                    // Chunks with data go to ProcessVisualizeData and are appended to the file in
                    // the order received. Pages without data are skipped but still continue the
                    // loop while MoreRecords is set.
                    var request = BuildVisualizeRequest(id);
                    response = Server.GetVisualizeData(request);
                    if (response is null)
                    {
                        break;
                    }

                    if (response.Data != null)
                    {
                        ProcessVisualizeData(response);
                        binaryWriter.Write(response.Data);
                    }
                } while (response.MoreRecords);
            }
        } catch (Exception ex)
        {
            throw ex;
        }
        
        // Reached only when writing succeeded, so the job is disposed after the file is closed.
        Server.DisposePreviewJob(id);
    }

    protected abstract AObject BuildDataSet();

    /// <summary>
    /// Adds a warning only for a Join action with a nonzero record limit, so a stored preview count
    /// of 0 yields no warning. Any other action template yields an empty string.
    /// </summary>
    private string WarningSpecialCase()
    {
        if (PreviewSettings == null)
        {
            return "";
        }

        var action = Document.Actions[PreviewSettings.ActionName];
        if (action.ActionTemplateName == "Join" && PreviewSettings.MaxRecordsToProcess != 0)
        {
            return Messages.WarningNotAllDataValuesAreAvailableForPreview.Text;
        }

        return "";
    }
}
