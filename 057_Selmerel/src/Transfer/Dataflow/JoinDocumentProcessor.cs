/*
 * Decides whether joins can run inside the database, and on a run hands the document to
 * ResolveJoinDocumentProcessorImp. Afterwards it resets the document's meta objects so they match
 * the rewritten actions and maps.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Implements in-database joins
    /// </summary>
    internal class JoinDocumentProcessor : IDocumentProcessor
    {
        public bool IsApplicable(FlowDocument document, Job job = null)
        {
            // A missing job or missing job options counts as Allow, and any other pushdown option
            // turns the processor off.
            if ((job?.JobOptions?.PushdownOption ?? PushdownOption.Allow) != PushdownOption.Allow)
            {
                return false;
            }
            
            var hasResolvableJoins = (document as DataflowDocument)?.HasResolvableJoins ?? false;
            return hasResolvableJoins;
        }

        public void Process(FlowDocument document, DocumentEvents documentEvent, Job job = null, IJobMonitoringInfo info = null)
        {
            // ApplicableEvents accepts preview and regression events, but only a running event
            // rewrites the document.
            if(!documentEvent.IsRunning()) return;
            
            var impl = new ResolveJoinDocumentProcessorImp(document as DataflowDocument, job);
            impl.Process();
            document.ResetMetaObjects();
        }

        public DocumentEvents ApplicableEvents => DocumentEvents.Running | DocumentEvents.RegressionBaseline | DocumentEvents.RegressionCurrent | DocumentEvents.Preview;
    }
}
