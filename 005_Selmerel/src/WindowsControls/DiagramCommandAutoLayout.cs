/*
 * A diagram command that, when performed, asks the diagram view of the selected document to lay
 * itself out automatically, using one icon for both menu and toolbar.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class DiagramCommandAutoLayout : DiagramCommandBase
    {
        public DiagramCommandAutoLayout()
            : base()
        {
            Descriptor = Localizable.Commands.DiagramCommandAutoLayout;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.AutoLayout16);
        }

        protected override void Perform()
        {
            DiagramView.AutoLayout();
        }
    }
}
