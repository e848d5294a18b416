/*
 * A command that loads ItemPath into the impact browser control and builds its lineage impact with
 * append set to false, so the result is not appended.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class LineageImpactBrowserCommandShowLineage : LineageImpactBrowserCommandBase
    {
        public LineageImpactBrowserCommandShowLineage()
        {
            Descriptor = Commands.LineageImpactBrowserCommandShowLineage;
            ToolbarImage = MenuImage = null;
        }

        protected override void Perform()
        {
            Control.ItemPath = ItemPath;
            Control.CreateLineageImpact(false);
        }
    }
}
