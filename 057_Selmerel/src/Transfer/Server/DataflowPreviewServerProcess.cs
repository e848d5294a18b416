/*
 * Preview process that stores the records returned by the previewed action and serves them back on
 * request. ProcessRecord sends records to a writer: a SQLite temp file when an embedded server is
 * allowed, otherwise the database keyed by the process Id. GetPreviewData reads them back through
 * PreviewDataReader using PreviewMeta, built from the first record. GetVisualizeData streams the
 * action's HTML temp file in chunks and deletes the file after the last one. CreatePipeline sets
 * the column options from the action type.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Server;

internal class DataflowPreviewServerProcess : DataflowViewServerProcess
{
    /// <summary>
    /// Built once, from the first record's meta; null until a record arrives.
    /// </summary>
    internal MetaObject PreviewMeta;

    private PreviewRecordWriterBase _previewRecordWriter;

    protected string PreviewTempFilePath;
    /// <summary>
    /// Incremented in ProcessRecord for every record with errors; the messages-only filter never
    /// drops these.
    /// </summary>
    private int RecordsWithErrors;
    /// <summary>
    /// Length of the visualization file, read once when its path is first resolved.
    /// </summary>
    private long VisualizationTempFileSize;
    protected string VisualizeTempFilePath;

    public DataflowPreviewServerProcess(IServerComponentHost host, Job job) : base(host, job)
    {
    }


    protected override void CreatePipeline(DataflowMonitoringInfo info, Job job, long jobId)
    {
        base.CreatePipeline(info, job, jobId);
        // base.OnInitialize reaches this override through CreatePipeline before StartPreviewWriter
        // runs, so the SQLite writer receives this path.
        SetPreviewTempFilePath();

        // Write strategies other than Sync show the write strategy action; database destinations
        // also show the database action.
        switch (Action.ItemData)
        {
            case DataflowItemDataWriteStrategyBase writeStrategy:
                if (writeStrategy is not DataflowItemDataSync)
                {
                    PreviewColumnOptions |= PreviewColumnOptions.ShowWriteStrategyAction;
                }

                break;
            case DataflowItemDataDestinationDatabase:
                PreviewColumnOptions |= PreviewColumnOptions.ShowDbAction | PreviewColumnOptions.ShowWriteStrategyAction;
                break;
        }
    }

    private void SetPreviewTempFilePath()
    {
        // Named from the job id and then given the .tmp1 extension; for example, job 42 gives
        // Preview42 with .tmp1.
        PreviewTempFilePath = FilePath.Combine(TempFileManager.GetTempPath(), $"Preview{Job.Id}");
        PreviewTempFilePath = FilePath.ChangeExtension(PreviewTempFilePath, ".tmp1");
    }

    public void DisposePreviewData()
    {
        try
        {
            // Deletes only when a path is set and the file exists; failures are reported through
            // RaiseUnhandledException rather than thrown.
            if (!string.IsNullOrWhiteSpace(PreviewTempFilePath) && FilePath.FileExists(PreviewTempFilePath))
            {
                FilePath.DeleteFile(PreviewTempFilePath);
            }
        }
        catch (Exception exception)
        {
            RaiseUnhandledException(exception);
        }
    }

    public override PreviewResponse GetPreviewData(PreviewDataRequest requestInfo)
    {
        try
        {
            var reader = new PreviewDataReader(Host, requestInfo.ProcessId, PreviewTempFilePath, PreviewMeta);
            AObject data = reader.GetData(requestInfo);

            return new PreviewResponse
            {
                ColumnOptions = PreviewColumnOptions,
                RecordsWithErrors = RecordsWithErrors,
                Data = data,
                MoreRecords = false
            };
        }
        catch (Exception exception)
        {
            // Errors are reported and null is returned, so callers must handle a null response.
            RaiseUnhandledException(exception);
            return null;
        }
    }

    public override VisualizeResponse GetVisualizeData(PreviewVisualizeRequest requestInfo)
    {
        try
        {
            (byte[] data, bool moreRecords) = GetVData(requestInfo);

            return new VisualizeResponse
            {
                RecordsWithErrors = this.RecordsWithErrors,
                Data = data,
                MoreRecords = moreRecords
            };
        }
        catch (Exception exception)
        {
            RaiseUnhandledException(exception);
            return null;
        }
    }

    private (byte[] data, bool moreRecords) GetVData(PreviewVisualizeRequest requestInfo)
    {
        if (!Status.HasRun())
        {
            // Before the process has run, no data is returned but MoreRecords is true, so the
            // caller asks again.
            return (null, true);
        }

        if (string.IsNullOrEmpty(VisualizeTempFilePath))
        {
            // Resolved on the first call after the run; the cast requires the action's item data
            // to implement ISupportsHTMLRendering.
            VisualizeTempFilePath = ((ISupportsHTMLRendering)Action.ItemData).TempFilePath;
            VisualizationTempFileSize = new FileInfo(VisualizeTempFilePath).Length;
        }

        if (requestInfo.StartIndex < 0)
        {
            // A negative start index ends the transfer without reading and without deleting the
            // file.
            return (null, false);
        }

        bool moreRecords = true;
        byte[] data = null;
        using (Stream stream = CPFileStream.CreateRead(VisualizeTempFilePath))
        using (var reader = new PartialStreamReader(stream,
                   requestInfo.StartIndex, requestInfo.MaxCount, VisualizeTempFilePath, new FileReaderOptions()))
        {
            // The buffer holds at most MaxCount bytes and no more than remain in the file. Example:
            // size 250, start 200, count 100 gives 50 bytes.
            int count = (int)Math.Min(requestInfo.MaxCount, Math.Max(0L, VisualizationTempFileSize - requestInfo.StartIndex));
            data = new byte[count];
            reader.Read(data, 0, count);

            // Example: size 250, start 200, count 100 gives 300 >= 250, so this is the last chunk
            // and the file is deleted below.
            if (requestInfo.StartIndex + requestInfo.MaxCount >= VisualizationTempFileSize)
            {
                moreRecords = false;
            }
        }

        if (!moreRecords)
        {
            FilePath.DeleteFile(VisualizeTempFilePath);
        }

        return (data, moreRecords);
    }


    protected override void OnInitialize()
    {
        base.OnInitialize();
        StartPreviewWriter();
    }

    private void StartPreviewWriter()
    {
        // A missing license manager counts as not embedded.
        bool runEmbedded = JaldaLinContext.Client.LicenseManager?.AllowEmbeddedServer ?? false;
        if (runEmbedded)
        {
            _previewRecordWriter = new PreviewRecordWriterSqlite(PreviewTempFilePath);
        }
        else
        {
            _previewRecordWriter = new PreviewRecordWriterDatabase(Host.DbInfo, Id);
        }

        // Subscribed before Initialize and Start so errors raised during them are forwarded.
        _previewRecordWriter.UnhandledException += PreviewRecordWriterUnhandledException;
        _previewRecordWriter.Initialize();
        _previewRecordWriter.Start();
    }

    private void PreviewRecordWriterUnhandledException(object sender, UnhandledErrorEventArgs e)
    {
        RaiseUnhandledException(e);
    }

    public override IJobMonitoringInfo GetMonitoringInfoCopy(MonitoringRequestInfo requestInfo)
    {
        // A start of -1 is used when the request or its trace filter is null.
        var info = (DataflowMonitoringInfo)
            base.GetMonitoringInfoCopy(requestInfo?.TraceFilter?.StartAt ?? -1);

        // QueuedTime is overwritten with the current time on every copy.
        info.QueuedTime = DateTime.Now;

        return info;
    }


    protected override void ProcessRecord(RecordObject obj)
    {
        if (PreviewMeta is null)
        {
            // Built before the messages-only filter, so the first record sets the meta even if it
            // is dropped.
            PreviewMeta = MetaObjectBuilder.Build(obj.Meta, null, true);
        }

        if (Job.PreviewSettings.RecordsWithMessagesOnly && !obj.HasErrors)
        {
            return;
        }

        if (obj.HasErrors)
        {
            RecordsWithErrors++;
        }

        _previewRecordWriter.Add(obj);
    }


    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Closing first closes and disposes the record writer before base disposal.
            Close();
        }

        base.Dispose(disposing);
    }

    protected override void OnClose()
    {
        try
        {
            // The writer is closed and disposed before the base close; any exception, including
            // one from the base, is reported rather than thrown.
            _previewRecordWriter?.Close();
            _previewRecordWriter?.Dispose();
            base.OnClose();
        }
        catch (Exception e)
        {
            RaiseUnhandledException(e);
        }
    }
}
