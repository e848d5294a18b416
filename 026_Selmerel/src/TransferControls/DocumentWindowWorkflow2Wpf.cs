/*
 * Document window for the second workflow format. It reuses the workflow base window, persists
 * WorkflowDocument2, and sends toolbox items to the workflow diagram before the base handler.
 */
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls;

public class DocumentWindowWorkflow2Wpf : DocumentWindowWorkflowBaseWpf
{
	public DocumentWindowWorkflow2Wpf(Selmerel.IDE.IDocumentWindow holder)
		: base(holder)
	{
		FileTypes = [Selmerel.Core.FileType.Workflow2File];
		BuildToolbar(DiagramView);

		ImageSource = WindowsControls.IconManager.GetImage(Localizable.Images.Workflow16);
	}

	/// <summary>
	/// A null item returns before either step. Otherwise the diagram handles it as a toolbox
	/// double-click, and only then does the base AcceptItem run.
	/// </summary>
	public override void AcceptItem(ToolboxItem item)
	{
		if (item == null)
		{
			return;
		}

		(DiagramView as DiagramViewWorkflowWpf)?.ProcessToolboxDoubleClick(item);

		base.AcceptItem(item);
	}

	protected override IObjectPersister CreatePersister()
	{
		return new WorkflowBasePersisterBase<WorkflowDocument2>();
	}
}
