/*
 * Base document window for workflow diagrams. It ties the diagram view, the flow document and
 * diagram layout persistence together. The view is created in the constructor. On save, and when
 * the current instance changes, FlowDiagramPersister copies layout between the diagram and the
 * flow document. Navigation, search, verification, clipboard and undo requests are forwarded to
 * the diagram or to inherited members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.TransferFlowUI;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using static Selmerel.WindowsControls.InfoBoxWPF;
using Selmerel.WindowsControlsWPF;

namespace Selmerel.TransferControls;

public class DocumentWindowWorkflowBaseWpf : DocumentWindowDiagramWpf,
	ISupportsVerify,
	ISupportsCutCopyPaste,
	ISupportsCopy,
	ISupportsUndoRedo,
	ISupportsGoToItem,
	ISupportsPreview,
	IAcceptItem
{
	public DocumentWindowWorkflowBaseWpf(IDocumentWindow holder)
		: base(holder)
	{
		InitializeDiagramControl();

		FileType = Localization.Localizable.DocDesc.Workflow.DocWinStr;
		FileTypes = [Selmerel.Core.FileType.WorkflowFile];
		MruTag = "Workflow";
	}

	/// <summary>
	/// Null when there is no workflow view or when the flow document is not a WorkflowDocumentBase.
	/// </summary>
	public WorkflowDocumentBase WorkflowDocument
		=> WorkflowDiagram?.WorkflowDocument.FlowDocument as WorkflowDocumentBase;

	private void InitializeDiagramControl()
	{
		DiagramView = new DiagramViewWorkflowWpf();
	}

	public override IDiagramFlowDocument DiagramDocument => WorkflowDiagram?.WorkflowDocument;

	/// <summary>
	/// Navigates to a named node. If the diagram is still loading, the same call is queued to run
	/// after loading. If the diagram reports that the name was not found, a message is shown. When
	/// no view exists, the == false check fails on null, so nothing is shown. Any exception is
	/// shown as an error.
	/// </summary>
	public void GoToItem(string itemName)
	{
		try
		{
			var diagram = (DiagramDocument as DiagramDocumentFlowModel)?.DiagramControl;
			if (diagram?.IsLoading == true)
			{
				diagram?.AddActionToPostLoadQueue(() => GoToItem(itemName));}
			else if (WorkflowDiagram?.GoToItem(itemName) == false)
			{
				InfoBoxWPF.ShowMessage(string.Format(
					Localization.Localizable.Messages.P0NotFound
						.Text, itemName));
			}
		}
		catch (Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}
	}

	/// <summary>
	/// Writes the diagram's layout into the flow document before base.Save, so the saved document
	/// carries the current layout.
	/// </summary>
	public override bool Save()
	{
		var flowDocument = WorkflowDiagram?.WorkflowDocument.FlowDocument;

		var persister = new FlowDiagramPersister();
		persister.Save(flowDocument, WorkflowDiagram);

		return base.Save();
	}

	/// <summary>
	/// Performs the same layout-to-document copy as Save without writing the file.
	/// </summary>
	public void RefreshInstance()
	{
		var persister = new FlowDiagramPersister();
		persister.Save(WorkflowDiagram?.WorkflowDocument.FlowDocument, WorkflowDiagram);
	}

	/// <summary>
	/// Order: attach the new document to the view, restore its layout, drop invalid maps, then run
	/// base handling. A failure anywhere is reported in a message box and the remaining steps are
	/// skipped.
	/// </summary>
	protected override void OnCurrentInstanceChanged()
	{
		try
		{
			var newInstance = CurrentInstance as WorkflowDocumentBase;

			if (WorkflowDiagram != null) WorkflowDiagram.WorkflowDocument.FlowDocument = newInstance;

			var persister = new FlowDiagramPersister();
			persister.Restore(newInstance, WorkflowDiagram);

			newInstance?.RemoveInvalidMaps();

			base.OnCurrentInstanceChanged();
		}
		catch (Exception ex)
		{
			InfoBoxWPF.ShowError(this, ex);
		}
	}

	protected DiagramViewWorkflowWpf WorkflowDiagram => DiagramView as DiagramViewWorkflowWpf;

	protected override void AddCommandsToMainMenu()
	{
		base.AddCommandsToMainMenu();

		var workflowBuilder = new WorkflowToolbarBuilder();
		// The workflow menu is inserted at menu position 4. RemoveCommandsFromMainMenu removes it
		// again by its "Workflow.Workflow" id.
		AddCommandToMenu(workflowBuilder.BuildWorkflowMenu(), 4);
	}

	protected override void RemoveCommandsFromMainMenu()
	{
		base.RemoveCommandsFromMainMenu();

		RemoveCommandFromMenu("Workflow.Workflow");
	}

	protected override void AttachCommonCommands()
	{
		base.AttachCommonCommands();
		AttachCommand(
			"Wizard.RunSetting",
			"Workflow.RunWorkflow"
		);
	}

	protected override DiagramToolbarBuilder GetToolbarBuilder()
	{
		return new WorkflowToolbarBuilder();
	}

	/// <summary>
	/// Only the action-name part of the lineage path is searched. Returns the matching node names,
	/// or null when the diagram document is not a DiagramDocumentFlowModel.
	/// </summary>
	protected override List<string> SearchInDiagram(string objectName)
	{
		var path = new LineagePath(objectName);
		var diagram = DiagramDocument as DiagramDocumentFlowModel;
		return diagram?.SearchFlowNode(path.ActionName).Select(item => item.Item.Name).ToList();
	}

	protected override void FindNodeInFlow(string actionName)
	{
		var diagram = DiagramView as DiagramViewWorkflowWpf;
		diagram?.GoToItem(actionName);
	}

	/// <summary>
	/// Re-uses the document currently held by the diagram view, and may be null if there is none.
	/// </summary>
	public override void NewObject()
	{
		CurrentInstance = WorkflowDocument;
	}

	public bool CanPreviewRemotely() => DocumentWindowPreviewMethods.CanPreviewRemotely(FilePath);

	public virtual void AcceptItem(ToolboxItem item)
	{
	}

	#region ISupportsVerify Implementation

	/// <summary>
	/// Verification works on a persister clone, so it does not touch the live document.
	/// </summary>
	public object VerifyObject => GetPersister().CloneObject(WorkflowDocument);

	#endregion

	#region ISupportsCutCopyPaste Implementation

	/// <summary>
	/// The explicit interface members below only forward to the inherited members of the same name.
	/// </summary>
	bool ISupportsCutCopyPaste.CanCut => CanCut;
	bool ISupportsCutCopyPaste.CanPaste => CanPaste;

	void ISupportsCutCopyPaste.Cut()
	{
		Cut();
	}

	void ISupportsCutCopyPaste.SelectAll()
	{
		SelectAll();
	}

	void ISupportsCutCopyPaste.Delete()
	{
		Delete();
	}

	#endregion

	#region ISupportsCopy Implementation

	bool ISupportsCopy.CanCopy => CanCopy;

	void ISupportsCopy.Copy()
	{
		Copy();
	}

	#endregion

	#region ISupportsUndoRedo Implementation

	bool ISupportsUndoRedo.CanUndo => CanUndo;

	bool ISupportsUndoRedo.CanRedo => CanRedo;

	void ISupportsUndoRedo.Undo(int commandCount)
	{
		Undo(commandCount);
	}

	void ISupportsUndoRedo.Redo(int commandCount)
	{
		Redo(commandCount);
	}

	#endregion
}
