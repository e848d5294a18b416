/*
 * Moves the lineage view from Element mode to the Action level for the node selected in the
 * diagram, by building an action path from that node's name and assigning it to the document.
 */
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferControls
{
    internal class LineageDiagramCommandShowLineageForAction
        : LineageDiagramNodeCommandBase
    {
        public LineageDiagramCommandShowLineageForAction()
        {
            Descriptor = Localization.Localizable.Commands.LineageDiagramCommandShowLineageForAction;
            ToolbarImage = null;
            MenuImage = null;
        }

        #region Command

        public override bool Enabled
        {
            get
            {
                // Only enabled in Element mode with a node selected, so it offers a step from
                // elements up to their action.
                return LineageDocument != null && SelectedLineageNode != null &&
                       LineageDocument.Mode == LineageMode.Element;
            }
        }

        public override bool PopupEnabled
        {
            get => Enabled;
        }

        protected override void Perform()
        {
            try
            {
                // Unlike the document-level commands, the third constructor flag is true and
                // DocumentNameImplied is switched off before the path is rendered for Action mode.
                var lineagePath = new LineagePath(SelectedLineageNode.Item.Name, false, true)
                {
                    DocumentNameImplied = false
                };
                // MoveForward is not set here, so the document keeps whichever direction it last
                // had.
                LineageDocument.ItemPath = lineagePath.GetPath(LineageMode.Action);
            }
            catch (Exception exception)
            {
                // Errors are shown to the user instead of being thrown.
                InfoBoxWPF.ShowError(exception);
            }
        }

        #endregion
    }
}
