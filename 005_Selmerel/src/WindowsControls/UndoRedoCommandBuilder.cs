/*
 * Adds undo and redo split buttons to a toolbar and keeps their drop-down lists in step with an
 * IUndoRedoCommandObserver. BuildUndoCommands must run first: it creates the buttons and expander
 * items kept in the fields and subscribes to the observer's UndoRedoUpdated event. After that,
 * each update clears both lists and refills them from GetUndoCommands and GetRedoCommands.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Collections;

namespace Selmerel.WindowsControls
{
    public class UndoRedoCommandBuilder : ToolBarBuilderBase
    {
        private ToolBarSplitButtonCommand redoCommand;
        private ToolBarExpanderButtonCommand redoExpandable;

        private ToolBarSplitButtonCommand undoCommand;
        private ToolBarExpanderButtonCommand undoExpandable;

        /// <summary>
        /// The bar manager is optional. The undo link begins a group, and the redo link follows
        /// directly after it.
        /// </summary>
        public void BuildUndoCommands(ISelmerelBarCommandLinkCollection commandLinks, IUndoRedoCommandObserver observer, ISelmerelBarManager barManager)
        {
            undoCommand = new ToolBarSplitButtonCommand(new StandardCommandEditUndo());
            if (barManager != null)
            {
                barManager.Commands.Add(undoCommand);
            }
            
            undoExpandable = new ToolBarExpanderButtonCommand("Flow", "Undo", "Undo", -1);
            undoCommand.DefaultCommandLinks.Add(undoExpandable.CreateCommandLink());
            var link = undoCommand.CreateCommandLink();
            link.BeginAGroup = true;
            commandLinks.Add(link);

            redoCommand = new ToolBarSplitButtonCommand(new StandardCommandEditRedo());
            if (barManager != null)
            {
                barManager.Commands.Add(redoCommand);
            }

            redoExpandable = new ToolBarExpanderButtonCommand("Flow", "Redo", "Redo", -1);
            redoCommand.DefaultCommandLinks.Add(redoExpandable.CreateCommandLink());
            commandLinks.Add(redoCommand.CreateCommandLink());

            // The subscription is not removed here, so the observer's event keeps this builder
            // reachable.
            observer.UndoRedoUpdated += observer_UndoRedoUpdated;
        }

        private void observer_UndoRedoUpdated(object sender, EventArgs e)
        {
            // The sender must be the observer itself, otherwise the cast throws.
            var observer = (IUndoRedoCommandObserver)sender;

            UpdateUndoCommand(observer);
            UpdateRedoCommand(observer);
        }

        private void UpdateUndoCommand(IUndoRedoCommandObserver observer)
        {
            string[] undoCmds = observer.GetUndoCommands();
            undoExpandable.CommandLinks.Clear();
            for (int i = 0; i < undoCmds.Length; i++)
            {
                // The check means at most 21 entries, indices 0 to 20, are listed.
                if (i > 20)
                    break;

                // Entry i is created with i + 1, so the first entry gets 1 and the third gets 3.
                // Its menu text is the observer's name for that step.
                var undoCmd = new StandardCommandEditUndo(i + 1);
                undoCmd.Descriptor = new LocalizableCommand
                {
                    MenuItemText = undoCmds[i]
                };

                AddLink(undoExpandable.CommandLinks, undoCmd);
            }
        }

        private void UpdateRedoCommand(IUndoRedoCommandObserver observer)
        {
            string[] redoCMds = observer.GetRedoCommands();
            redoExpandable.CommandLinks.Clear();
            for (int i = 0; i < redoCMds.Length; i++)
            {
                if (i > 20)
                    break;

                var redoCmd = new StandardCommandEditRedo(i + 1);
                redoCmd.Descriptor = new LocalizableCommand
                {
                    MenuItemText = redoCMds[i]
                };
                // Uses the same 21-entry limit and i + 1 numbering as the undo list.
                AddLink(redoExpandable.CommandLinks, redoCmd);
            }
        }
    }
}
