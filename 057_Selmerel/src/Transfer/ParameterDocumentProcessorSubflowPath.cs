/*
 * Updates the subflow paths inside the job's parameters and saves those parameters back as session
 * parameters, but only for a document that has an attached subflow and a job with parameter XML.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

/// <summary>
/// Processor to map subflow file paths and parameter values (if any).
/// </summary>
internal class ParameterDocumentProcessorSubflowPath : ParameterDocumentProcessorBase
{
    public override void Process(FlowDocument document, DocumentEvents documentEvent, Job job = null, IJobMonitoringInfo info = null)
    {
        if (job == null || 
            !document.HasAttachedSubflow || 
            string.IsNullOrEmpty(job.FlowDocumentParametersXml) )  
            return;

        // Regression events pass the base event filter but stop here unless IsRunning holds, and a
        // null result from GetParameters is still stored.
        if (!documentEvent.IsRunning()) return;

        var parameters = job.GetParameters();
        parameters?.UpdateSubflowPaths(document);
        
        job.SetSessionParameters(parameters);
    }
}
