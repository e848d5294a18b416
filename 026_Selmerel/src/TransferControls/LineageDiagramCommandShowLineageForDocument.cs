/*
 * Shows the lineage of the document that owns the node selected in the diagram. It builds a
 * document path from the node name, sets the backward direction and assigns the path to the
 * lineage document, which is the same sequence the impact command uses with the opposite
 * direction.
 */
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferControls
{
    internal class LineageDiagramCommandShowLineageForDocument
        : LineageDiagramNodeCommandBase
    {
        public LineageDiagramCommandShowLineageForDocument()
        {
            Descriptor = Localization.Localizable.Commands.LineageDiagramCommandShowLineageForDocument;
            ToolbarImage = null;
            MenuImage = null;
        }

        #region Command

        public override bool Enabled
        {
            get
            {
                // Needs a document, a selected node and Document or Action mode; in Element mode
                // the command stays disabled.
                return LineageDocument != null && SelectedLineageNode != null && (LineageDocument.Mode ==
                                                                                      LineageMode.Document ||
                                                                                  LineageDocument.Mode ==
                                                                                      LineageMode.Action);
            }
        }

        public override bool PopupEnabled
        {
            // The popup entry is enabled exactly when the command is.
            get => Enabled;
        }

        protected override void Perform()
        {
            try
            {
                // Both flags false gives the same path the impact command builds, so only
                // MoveForward distinguishes the two results.
                var lineagePath = new LineagePath(SelectedLineageNode.Item.Name, false, false);
                // False selects lineage (backward) rather than impact, and it is set before the
                // path so the change is applied with this direction.
                LineageDocument.MoveForward = false;
                LineageDocument.ItemPath = lineagePath.GetPath(LineageMode.Document);
            }
            catch (Exception exception)
            {
                // A failure is shown in an error box and the document keeps its previous path.
                InfoBoxWPF.ShowError(exception);
            }
        }

        #endregion
    }
}
