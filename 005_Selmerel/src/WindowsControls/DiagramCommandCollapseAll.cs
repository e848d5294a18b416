/*
 * A diagram command that, when performed, collapses everything in the selected document's diagram
 * view, using one icon for both its menu and toolbar entries.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class DiagramCommandCollapseAll : DiagramCommandBase
    {
        public DiagramCommandCollapseAll()
            : base()
        {
            Descriptor = Localizable.Commands.DiagramCommandCollapseAll;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.CollapseAll16);
        }

        protected override void Perform()
        {
            DiagramView.CollapseAll();
        }
    }
}
