/*
 * Adds a toolbar command that takes the current dataprep command, removes it and deposits a copy
 * again with -1. Controller observers are attached only around that change, and the script panel's
 * IsMoveUpOrDownProcessing flag is raised while it runs.
 */
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;

public class AtlEditorToolbarCommandMoveDown : AtlEditorToolbarCommandBase
{
    public AtlEditorToolbarCommandMoveDown()
    {
        Name = "MoveDown";
        Descriptor = Localizable.Commands.MoveDownScriptCommand;
        var image = IconManager.GetImage(Localizable.Images.DataPrepEditorToolbarIconNavigateForward);
        ToolbarImage = MenuImage = image;
    }

    /// <summary>
    /// Enabled only when the current document window is part of a project and the editor can
    /// navigate forward. A null anywhere along the chain means disabled.
    /// </summary>
    public override bool Enabled => (CurrentDocumentWindow?.IsDocumentPartOfProject ?? false) ? Editor?.CanNavigateForward() ?? false: false;

    protected override void Perform()
    {
        var initiallySelectedCommand = Controller?.Current;

        if (Controller == null || ScriptPanel == null || initiallySelectedCommand == null) { return; }
        ScriptPanel.IsMoveUpOrDownProcessing = true;
        // The copy is taken before RemoveCurrentCommand, so the command's data is still there to
        // deposit after the removal.
        var newCommand = new DataPrepUICommandInfo(initiallySelectedCommand);
        Controller.InitializeAndAddObservers();
        Controller.RemoveCurrentCommand();
        Controller.DepositTransaction(newCommand.Command, -1);
        Controller.RemoveObserversFromDocument();
        ScriptPanel.IsMoveUpOrDownProcessing = false;
    }
}
