/*
 * Document window for the original workflow format. It builds its toolbar from the workflow view
 * and persists WorkflowDocument through the generic workflow persister.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

public class DocumentWindowWorkflowWpf : DocumentWindowWorkflowBaseWpf
{
	public DocumentWindowWorkflowWpf(Selmerel.IDE.IDocumentWindow holder)
		: base(holder)
	{
		BuildToolbar(WorkflowDiagram);
	}

	protected override IObjectPersister CreatePersister()
	{
		return new WorkflowBasePersisterBase<WorkflowDocument>();
	}
}
