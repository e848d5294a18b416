using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Applies pushdown optimization to a document: the steps its database sources feed are
    /// turned into SQL run by those sources, as far as they can be.
    /// </summary>
    internal class PushdownProcessorImp
    {
        private readonly FlowDocument Document;
        private readonly Job Job;
        private readonly IJobMonitoringInfo MonitoringInfo;

        public PushdownProcessorImp(FlowDocument document, Job job, IJobMonitoringInfo monitoringInfo = null)
        {
            Document = document;
            Job = job;
            MonitoringInfo = monitoringInfo;
        }

        public void Process()
        {
            var verifier = new PushdownVerifier(new FlowDocumentContext(Document, nameof(PushdownProcessorImp), Job), Job)
            {
                UseStagingTable = Job?.JobOptions?.UseStagingTables ?? false
            };

            using var builder = new PushdownDataflowBuilder(verifier, MonitoringInfo);
            builder.Build();
        }
    }
}
