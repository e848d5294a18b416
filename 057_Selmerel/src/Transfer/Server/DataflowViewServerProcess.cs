/*
 * Base for preview-style processes. Instead of the job pipeline, it builds a preview pipeline for
 * the action named in the job's preview settings and listens for each record that pipeline
 * returns. Each record is unwrapped, possibly replaced by one of its referenced records, and
 * handed to the subclass's ProcessRecord. Subclasses also answer preview and visualize requests.
 */
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Extensions;
using Selmerel.Visualization;

namespace Selmerel.Transfer.Server;

internal abstract class DataflowViewServerProcess : DataflowServerProcess
{
    protected FlowDocumentItemAction Action;
    protected string PreviewActionName;
    /// <summary>
    /// -1 means the record itself is previewed; it changes only when the action's item data
    /// implements IUsesReferencedForPreview.
    /// </summary>
    private int PreviewReferencedIndex = -1;
    public PreviewColumnOptions PreviewColumnOptions { get; protected set; }


    protected DataflowViewServerProcess(IServerComponentHost host, Job job) : base(host, job)
    {
    }

    protected override IJobMonitoringInfo CreateMonitoringInfoImp()
    {
        IJobMonitoringInfo info = base.CreateMonitoringInfoImp();

        // A job without a trace writer, or with the null writer, gets a collection writer over the
        // monitoring info's trace items.
        if (Job.TraceWriter is null || Job.TraceWriter == TraceWriter.Null)
        {
            Job.TraceWriter = info.TraceWriter = new TraceWriterCollection(Job, info.TraceItems);
        }

        return info;
    }

    protected override void CreatePipeline(DataflowMonitoringInfo info, Job job, long jobId)
    {
        // jobId is not used; the pipeline is built from the job's loaded document.
        CreatePipeline((DataflowDocument)job.LoadDocument(), job, info);
    }

    protected void CreatePipeline(DataflowDocument document, Job job, DataflowMonitoringInfo info)
    {
        string actionName = job.PreviewSettings.ActionName;
        IPreviewPipeline pipeline = DataflowPipelineServerPreview.Create(document, actionName, job, info);
        Document = pipeline.Document;
        ((DataflowMonitoringInfo)MonitoringInfo).UpdateActions(Document);

        Pipeline = pipeline;
        PreviewActionName = pipeline.PreviewActionName;
        // Looked up by the preview settings' action name in the pipeline's document.
        Action = Document.Actions[actionName];

        if (Action.ItemData is IUsesReferencedForPreview itemData)
        {
            PreviewReferencedIndex = itemData.PreviewReferencedIndex;
        }

        pipeline.ReturnRecord += PreviewPipeline_ReturnRecord;
    }


    private void PreviewPipeline_ReturnRecord(object sender, ReturnRecordEventArgs e)
    {
        //Hack because only single record destination actions return SimpleWrapperObjects.
        IDataObject processed = e.Processed is SimpleWrapperObject ? e.Processed.GetReferenced(0) : e.Processed;

        if (processed == null)
        {
            // Records that are null after unwrapping are skipped.
            return;
        }

        RecordObject record = processed as RecordObject ?? new RecordObject(processed);
        // Example: with index 0 and AfterOriginalAction, the record's referenced record at index 0
        // is previewed instead of the record; any other case keeps the record.
        record = PreviewReferencedIndex >= 0 && Job.PreviewSettings.PreviewType == DataPreviewType.AfterOriginalAction
            ? (RecordObject)record.GetReferenced(PreviewReferencedIndex)
            : record;

        ProcessRecord(record);
    }

    public abstract PreviewResponse GetPreviewData(PreviewDataRequest requestInfo);
    public abstract VisualizeResponse GetVisualizeData(PreviewVisualizeRequest requestInfo);
    protected abstract void ProcessRecord(RecordObject obj);
}
