/*
 * Only while Running, and for any document that reports a dynamic layout, hands the job and the
 * document, cast to DataflowDocument, to DynamicLayoutProcessorImp.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

public class DocumentProcessorDynamicLayout : IDocumentProcessor
{
    public DocumentEvents ApplicableEvents =>
        DocumentEvents.Running;

    public bool IsApplicable(FlowDocument document, Job job = null)
        => document.HasDynamicLayout;

    public void Process(FlowDocument document, DocumentEvents documentEvent, Job job, IJobMonitoringInfo info)
    {
        var dynamicLayoutImp = new DynamicLayoutProcessorImp(job, (DataflowDocument)document);
        dynamicLayoutImp.Process();
    }
    
}
