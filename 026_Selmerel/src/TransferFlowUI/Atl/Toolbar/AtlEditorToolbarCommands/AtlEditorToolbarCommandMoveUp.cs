/*
 * Adds a toolbar command that copies the command just above the current one, selects it, removes
 * the current command and deposits the copy with -1, then selects once more. Observers are
 * attached around each controller change, and script panel flags are raised while it runs. Enabled
 * follows the project check and the editor's CanNavigateBack.
 */
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlEditorToolbarCommands;
public class AtlEditorToolbarCommandMoveUp : AtlEditorToolbarCommandBase
    {
        public AtlEditorToolbarCommandMoveUp()
        {
            Name = "MoveUp";
            Descriptor = Localizable.Commands.MoveUpScriptCommand;
            var image = IconManager.GetImage(Localizable.Images.DataPrepEditorToolbarIconNavigateBack);
            ToolbarImage = MenuImage = image;
        }

        public override bool Enabled => (CurrentDocumentWindow?.IsDocumentPartOfProject ?? false) ? Editor?.CanNavigateBack() ?? false : false;

        protected override void Perform()
        {
            // A null controller, panel or current command ends the action before any flag is set.
            if (Controller == null || ScriptPanel == null || Controller?.Current == null) { return; }
            ScriptPanel.IsMoveUpOrDownProcessing = true;
            // For a current command at index 3, this copies the command at index 2. The copy is
            // taken before the selection changes and before anything is removed.
            var newCommand = new DataPrepUICommandInfo(Controller.UICommandList[Controller.Current.CommandIndex - 1]);
            SelectCommand();
            Controller.InitializeAndAddObservers();
            Controller.RemoveCurrentCommand();
            Controller.DepositTransaction(newCommand.Command, -1);
         
                Controller.RemoveObserversFromDocument();
            SelectCommand();
            ScriptPanel.IsMoveUpOrDownProcessing = false;
        }

        /// <summary>
        /// Selects the command at the index just before the current one, attaching observers and
        /// raising IsSelectingCommand only for that call. It does nothing when there is no current
        /// command.
        /// </summary>
        private void SelectCommand()
        {
            var currentCommand = Controller.Current;
            if (currentCommand == null) { return; }
            var commandBelowCurrent = new DataPrepUICommandInfo(Controller.UICommandList[currentCommand.CommandIndex - 1]);
            Controller.InitializeAndAddObservers();
            ScriptPanel.IsSelectingCommand = true;
            Controller.SelectCommand(commandBelowCurrent);
            ScriptPanel.IsSelectingCommand = false;
            Controller.RemoveObserversFromDocument();
        }
    }
