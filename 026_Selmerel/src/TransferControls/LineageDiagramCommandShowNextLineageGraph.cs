/*
 * Steps forward through the lineage document's graph history, as a menu and toolbar command that
 * shares one "next" icon and defers all navigation to the document.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.TransferControls
{
    internal class LineageDiagramCommandShowNextLineageGraph
        : LineageCommandBase
    {
        public LineageDiagramCommandShowNextLineageGraph()
        {
            Descriptor = Localization.Localizable.Commands.LineageDiagramCommandShowNextLineageGraph;
            var menuImageSource = IconManager.GetImage(Localizable.Images.Next16);
            MenuImage = menuImageSource;
            ToolbarImage = menuImageSource;
        }

        public override bool Enabled
        {
            get
            {
                // No open document means there is nothing to step through.
                if (LineageDocument == null)
                {
                    return false;
                }

                // Enabled state comes straight from the document, so the button greys out at the
                // end of the history.
                return LineageDocument.CanShowNextLineage;
            }
        }

        protected override void Perform()
        {
            try
            {
                // Checked again at execution time, so a call made while no next graph exists
                // returns without doing anything.
                if (!LineageDocument.CanShowNextLineage)
                {
                    return;
                }

                LineageDocument.ShowNextLineage();
            }
            catch (Exception exception)
            {
                // Navigation errors are reported to the user and not rethrown.
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
