/*
 * Creates server-side preview pipelines. Create maps the job archive path to the server and reads
 * the preview settings. It collects the paths the previewed action uses as source from a
 * dependency graph of the original document. The document then goes through addn, which may
 * rewrite it and rename the previewed action by reference. Outside-input flags are cleared before
 * the pipeline is built with the monitoring info.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Server;


namespace Selmerel.Transfer.Dataflow;

internal class DataflowPipelineServerPreview : DataflowPipelinePreview
{
    public DataflowPipelineServerPreview(DataflowDocument document, string actionName, int maxRecordsToProcess, Job job,
        ObjectPath[] previewActionPathsUsedAsSource = null) : base(document, actionName, maxRecordsToProcess, job,
        previewActionPathsUsedAsSource)
    {
    }

    public static IPreviewPipeline Create(DataflowDocument document, string previewAction, Job job,
        DataflowMonitoringInfo info)
    {
        job.ArchivePath = FilePath.ToServer(job.Host, job.ArchivePath);
        var config = job.PreviewSettings;
        var previewType = config.PreviewType;
        var maxRecordsToProcess = config.MaxRecordsToProcess;
        
        // The graph is built on the original document, so source paths reflect the flow before any
        // preview rewriting.
        var graph = new DataflowDependencyGraph(new FlowDocumentContext(document, "CreateStream", job), TraceWriter.Null);
        
        graph.ChainItems.ForEach(item=>item.JobCancellationTokenSource=job.CancellationTokenSource);
        
        var previewActionPathsUsedAsSource = graph.Dependencies[previewAction].PathsUsedAsSource.Keys.ToArray();
        // previewAction may come back changed, and the pipeline is built with the changed name.
        var doc = addn(ref previewAction, job, info, document, previewType);

        foreach (var action in doc.Actions.Where(item => item.IsOutsideInput))
        {
            action.IsOutsideInput = false;
        }
		
	    var pipe = new DataflowPipelineServerPreview(doc, previewAction, maxRecordsToProcess, job, previewActionPathsUsedAsSource)
	    {
	        MonitoringInfo = info
	    };

        return pipe;
    }

    /// <summary>
    /// Subflows are addressed as name$$inner. For example, subflow S whose first inbound reference
    /// is A becomes S$$A for an output preview, and uses the first outbound reference otherwise.
    /// </summary>
    private static string GetResolvedPreviewActionName(DataflowDocument document, string actionName)
    {
        var action = document.Actions[actionName];
        if (!action.IsSubflow) return action.Name;
        return action.Name + "$$" + (document.PreviewType == DataPreviewType.Output
            ? action.InboundMeta.GetReferencedAt(0).Name
            : action.OutboundMeta.GetReferencedAt(0).Name);
    }

    /// <summary>
    /// The passed document is modified in place: host, archive of shared resource paths and the
    /// preview flag. It may then be replaced by a built preview document.
    /// </summary>
    internal static DataflowDocument addn(ref string previewAction, Job job, DataflowMonitoringInfo info, DataflowDocument document, DataPreviewType previewType) 
    {
        var doc = document;
        doc.Host = job.Host;

        doc.SharedResourcePaths.ForEach(item => item.Archive = document.Archive);

        doc = doc.IsReadyForPreview
            ? doc
            : doc.BuildPreviewDocument(previewAction, previewType, dataPreviewSettings: job?.PreviewSettings);

        doc.IsPreviewDocument = true;

        // Document processors that apply to the Running event can rewrite the document, so the
        // previewed action name is checked again afterwards.
        if (FlowDocumentProcessors.Instance.AnyApplicable(doc, DocumentEvents.Running, job))
        {
            doc = (DataflowDocument) FlowDocumentProcessors.Instance.Process(doc, DocumentEvents.Running, job, info);

            if (!doc.Actions.Contains(previewAction))
            {
                // try using the first action if the chosen action was modified on FlowDocumentProcessors.Process
                previewAction = doc.Actions[0].Name;
            }
            else
            {
                // When the action is still present, its name is resolved, which adds the subflow
                // suffix where needed.
                previewAction = GetResolvedPreviewActionName(doc, previewAction);
            }
        }
        else
        {
            doc = doc.IsReadyForPreview
                ? doc
                : doc.BuildPreviewDocument(previewAction, previewType, dataPreviewSettings: job?.PreviewSettings);
        }

        return doc;
    }
}
