/*
 * Steps backward through the lineage document's graph history, as a menu and toolbar command that
 * uses one "previous" icon for both places and lets the document perform the move.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferControls
{
    internal class LineageDiagramCommandShowPreviousLineageGraph
        : LineageCommandBase
    {
        public LineageDiagramCommandShowPreviousLineageGraph()
        {
            Descriptor = Localization.Localizable.Commands.LineageDiagramCommandShowPreviousLineageGraph;
            var menuImageSource = IconManager.GetImage(Localizable.Images.Previous16);
            MenuImage = menuImageSource;
            ToolbarImage = menuImageSource;
        }

        public override bool Enabled
        {
            get
            {
                // Without a document the command is disabled instead of failing.
                if (LineageDocument == null)
                {
                    return false;
                }

                // Disabled once the document reports it is at the start of its history.
                return LineageDocument.CanShowPreviousLineage;
            }
        }

        protected override void Perform()
        {
            try
            {
                // Repeats the Enabled test so that calling Perform directly at the start of the
                // history makes no change.
                if (!LineageDocument.CanShowPreviousLineage)
                {
                    return;
                }

                LineageDocument.ShowPreviousLineage();
            }
            catch (Exception exception)
            {
                // Any exception from the document is turned into an error box.
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
