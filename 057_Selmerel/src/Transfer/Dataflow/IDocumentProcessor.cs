/*
 * ApplicableEvents is a DocumentEvents flag set; IsApplicable tests a document with an optional
 * job, while Process also receives the event being handled and monitoring info.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    public interface IDocumentProcessor
    {
        DocumentEvents ApplicableEvents { get; }
        bool IsApplicable(FlowDocument document, Job job = null);
        void Process(FlowDocument document, DocumentEvents documentEvent, Job job, IJobMonitoringInfo info);
    }
}
