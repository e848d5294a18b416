/*
 * Turns the node selected in the diagram into a document-level path and sends the lineage document
 * to it in the forward direction, which shows impact rather than lineage. It differs from the
 * show-lineage-for-document command only in the MoveForward value it assigns.
 */
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferControls
{
    internal class LineageDiagramCommandShowImpactForDocument
        : LineageDiagramNodeCommandBase
    {
        public LineageDiagramCommandShowImpactForDocument()
        {
            Descriptor = Localization.Localizable.Commands.ImpactDiagramCommandShowImpactForDocument;
            ToolbarImage = null;
            MenuImage = null;
        }

        #region Command

        public override bool Enabled
        {
            get
            {
                // Requires an open document, a selected lineage node, and Document or Action mode;
                // Element mode is excluded.
                return LineageDocument != null && SelectedLineageNode != null &&
                       (LineageDocument.Mode == LineageMode.Document || LineageDocument.Mode == LineageMode.Action);
            }
        }

        public override bool PopupEnabled
        {
            // The context menu entry follows the same rule as the toolbar and menu entries.
            get => Enabled;
        }

        protected override void Perform()
        {
            try
            {
                // The path is built from the selected item's name with both constructor flags
                // false, then rendered for Document mode.
                var lineagePath = new LineagePath(SelectedLineageNode.Item.Name, false, false);
                // The direction is assigned before ItemPath, so it is already set when the new
                // path is applied.
                LineageDocument.MoveForward = true;
                LineageDocument.ItemPath = lineagePath.GetPath(LineageMode.Document);
            }
            catch (Exception exception)
            {
                // Any failure in building or applying the path is reported in a message box and
                // does not propagate to the caller.
                InfoBoxWPF.ShowError(exception);
            }
        }

        #endregion
    }
}
