/*
 * Applies the job's parameters to any document through ProcessParameters, dropping the base rule
 * that parameters must exist; the job may be null.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

internal class ParameterDocumentProcessor : ParameterDocumentProcessorBase
{
    public override bool IsApplicable(FlowDocument document, Job job = null)
    {
        return true;
    }

    public override void Process(FlowDocument document, DocumentEvents documentEvent, Job job = null, IJobMonitoringInfo info = null)
    {
        document.ProcessParameters(job);
    }
}
