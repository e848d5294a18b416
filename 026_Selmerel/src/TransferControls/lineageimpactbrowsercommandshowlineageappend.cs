/*
 * A command that loads ItemPath into the impact browser control and builds its lineage impact with
 * append set to true.
 */
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class LineageImpactBrowserCommandShowLineageAppend : LineageImpactBrowserCommandBase
    {
        public LineageImpactBrowserCommandShowLineageAppend()
        {
            Descriptor = Commands.LineageImpactBrowserCommandShowLineageAppend;
            ToolbarImage = MenuImage = null;
        }

        protected override void Perform()
        {
            Control.ItemPath = ItemPath;
            Control.CreateLineageImpact(true);
        }
    }
}
