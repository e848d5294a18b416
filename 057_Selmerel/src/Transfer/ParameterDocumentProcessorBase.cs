/*
 * Base class for parameter processors. They run on running and regression events, but not on
 * preview, and by default only when the job has parameter XML or at least one command-line
 * parameter.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

internal abstract class ParameterDocumentProcessorBase : IDocumentProcessor
{
    public abstract void Process(FlowDocument document, DocumentEvents documentEvent, Job job = null, IJobMonitoringInfo info = null);

    public virtual bool IsApplicable(FlowDocument document, Job job = null)
    {
        return job != null && (!string.IsNullOrEmpty(job.FlowDocumentParametersXml) || job.CommandLineParameters.Count > 0);
    }

    public DocumentEvents ApplicableEvents => DocumentEvents.Running | DocumentEvents.RegressionBaseline |
                                              DocumentEvents.RegressionCurrent;
}
