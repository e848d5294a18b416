/*
 * Runs regression handling on dataflow documents, but only for a non-null job whose regression
 * type is not None and whose regression properties are set.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
	public class RegressionDocumentProcessor : IDocumentProcessor
	{
		public bool IsApplicable(FlowDocument document, Job job)
		{
			if(job == null)
			{
				return false;
			}

			return (document is DataflowDocument && job.RegressionType != RegressionType.None && job.RegressionProperties != null);
		}

        public void Process(FlowDocument document, DocumentEvents documentEvent, Job job, IJobMonitoringInfo info)
        {
			RegressionDocumentProcessorImp regressionHandler = new RegressionDocumentProcessorImp();
			regressionHandler.Process(document as DataflowDocument, documentEvent, job);
        }

		/// <summary>
		/// Settable, so the events it reacts to can be changed from the default of Running alone.
		/// </summary>
		public DocumentEvents ApplicableEvents { get; set; } = DocumentEvents.Running;
	}
}
