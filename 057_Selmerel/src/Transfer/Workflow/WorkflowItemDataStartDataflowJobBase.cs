/*
 * Base for dataflow run items: new items resume by rerunning, and LoadDocument caches the loaded
 * dataflow document in Document.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

public abstract class WorkflowItemDataStartDataflowJobBase : WorkflowItemDataStartFlowJobBase, IFlowItemDataStartJob
{
	protected WorkflowItemDataStartDataflowJobBase()
		: base()
	{
		ResumeActionType = ResumeActionType.Rerun;
	}

	public RegressionType RegressionType { get; set; }
	public RegressionProperties RegressionPropreties { get; set; }
	
	public bool IsPushdown { get; set; } = false;

	public override FlowDocument LoadDocument()
	{
		if (Document != null)
		{
			return Document;
		}

		// With no path, null is returned and nothing is cached, so a later call tries again once a
		// path is set.
		if (JobFilePath == null || string.IsNullOrEmpty(JobFilePath?.UncPath))
		{
			return null;
		}

		var doc = FlowDocument.Load(
			JobFilePath.UncPath,
			fileType: FileType.Df,
			archive: JobFilePath.Archive as IProjectContext,
			FileContext);

		return Document = doc;
	}
}
