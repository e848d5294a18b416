/*
 * Provides a stop command that is enabled while the selected dataprep document's result grid
 * controller reports a running query. Performing it stops the grid preview and switches the
 * scripts panel back to its preview button. The same switch happens when the controller raises
 * CommandBatchCompleted, through a handler attached once in the constructor.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.WindowsControls;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;

public class AtlEditorToolbarCommandCancelQuery : AtlEditorToolbarCommandBase
{
	public override bool Enabled
	{
		get
		{
			// This reads the IDE's selected document rather than CurrentDocumentWindow, and it
			// returns false for any document that is not a DocumentWindowDataprepWPF.
			if (IdeManager.Instance.SelectedDocument is DocumentWindowDataprepWPF documentWindowDataprepWPF)
			{
				return documentWindowDataprepWPF.ExecutionControl.AtlResultGridControl.Controller.IsQueryRunning;
			}
			return false;
		}
	}

	public AtlEditorToolbarCommandCancelQuery()
	{
		base.Name = "CancelQuery";
		base.Descriptor = Localizable.Commands.DataprepEditorCommandCancelQuery;
		ImageSource image = IconManager.GetImage(Localizable.Images.Stop36x36);
		object toolbarImage = image;
		object menuImage = image;
		base.ToolbarImage = toolbarImage;
		base.MenuImage = menuImage;
		SubscribeToEvent();
	}

	private void SubscribeToEvent()
	{
		// If no document window is current when the command is built, no handler is attached, and
		// later batch completions do not reset the buttons.
		TransferMonitor controller = CurrentDocumentWindow?.ExecutionControl.AtlResultGridControl.Controller;
		if (controller != null)
		{
			controller.CommandBatchCompleted += Controller_CommandBatchCompleted;
		}
	}

	private void Controller_CommandBatchCompleted(object sender, CommandMonitoringEventArgs e)
	{
		CurrentDocumentWindow?.ScriptPanel?.SwitchPreviewCancelButtonsHandler(showPreview: true);
	}

	/// <summary>
	/// Each step uses null-conditional calls, so a missing window or scripts panel skips that step
	/// instead of throwing.
	/// </summary>
	protected override void Perform()
	{
		CurrentDocumentWindow?.AtlResultGridControl.StopGridPreview(true);
		CurrentDocumentWindow?.ScriptPanel?.SwitchPreviewCancelButtonsHandler(showPreview: true);
	}
}
