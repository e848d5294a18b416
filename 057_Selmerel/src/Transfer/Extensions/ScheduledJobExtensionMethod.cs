/*
 * Reads a scheduled job's parameters from its JobParametersXml. A null or empty value is first
 * replaced on the job itself with the XML of a default FlowDocumentParameterInfo, so the call can
 * change the job.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Extensions
{
    public static class ScheduledJobExtensionMethod
    {
        public static FlowDocumentParameterInfo LoadJobParameters(this IScheduledJob job)
        {           
            if (string.IsNullOrEmpty(job.JobParametersXml)) 
            {
                job.JobParametersXml = FlowDocumentParameterInfo.GetDocumentParameterXml(new FlowDocumentParameterInfo());
            }

            return FlowDocumentParameterInfo.GetDocumentParametersFromXml(job.JobParametersXml);
        }
    }
}
