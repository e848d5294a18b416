/*
 * Decides whether pushdown optimization applies to a flow document and, when it does, rewrites the
 * document and writes the result out for debugging. A job with no pushdown option still qualifies
 * if the document contains a staging-table action. In every case the document must then pass its
 * own eligibility check.
 */
using System.Linq;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
	internal class PushdownOptimizationProcessor : IDocumentProcessor
	{
		public DocumentEvents ApplicableEvents => DocumentEvents.Running | DocumentEvents.RegressionBaseline | DocumentEvents.RegressionCurrent;

		public bool IsApplicable(FlowDocument document, Job job)
		{
			// A null job or null options fall back to the default option.
			var pushdownOption = job?.JobOptions?.PushdownOption ?? default;
			if(pushdownOption == default(PushdownOption) && !document.Actions.Any(item => item.ItemData is DataflowItemDataStagingTable))
			{
				return false;
			}

			return document
				.IsPushdownEligible(job, job?.TraceWriter ?? TraceWriter.Null, job?.JobOptions?.UseStagingTables ?? false);
		}

        public void Process(FlowDocument document, DocumentEvents documentEvent, Job job, IJobMonitoringInfo info)
        {
			PushdownProcessorImp imp = new PushdownProcessorImp(document, job, info);
			imp.Process();
			FlowDocumentProcessors.WriteFlowForDebug(document, job, Localizable.Strings.PdProcessed, Localizable.Strings.DocumentAfterPushdownProcessing);
        }
    }
}
