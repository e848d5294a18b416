/*
 * Hooks scoped-transformation rewriting into running and preview: for dataflow documents flagged
 * as having a scoped transformation, a new ScopedTransformationDocumentProcessorImp does the work,
 * with the preview flag defaulting to false when job is null.
 */
using Selmerel.Transfer.Server;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class ScopedTransformationDocumentProcessor : IDocumentProcessor
{
    public bool IsApplicable(FlowDocument document, Job job)
    {
        return document is DataflowDocument { HasScopedTransformation: true  };
    }

    public void Process(FlowDocument document, DocumentEvents documentEvent, Job job, IJobMonitoringInfo monitoringInfo)
    {
        var processor = new ScopedTransformationDocumentProcessorImp(job);
        processor.Process((document as DataflowDocument)!, documentEvent, job?.IsPreview??false);
    }

    public DocumentEvents ApplicableEvents => DocumentEvents.Running | DocumentEvents.Preview;
}
