/*
 * A diagram command that, when performed, calls ExpandAll with true on the selected document's
 * diagram view, using one icon for both menu and toolbar entries.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class DiagramCommandExpandAll : DiagramCommandBase
    {
        public DiagramCommandExpandAll()
            : base()
        {
            Descriptor = Localizable.Commands.DiagramCommandExpandAll;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.ExpandAll16);
        }

        protected override void Perform()
        {
            DiagramView.ExpandAll(true);
        }
    }
}
