/*
 * A zoom command that, when performed, steps the selected document's diagram view one zoom level
 * in, using one icon for both menu and toolbar.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class DiagramCommandZoomIn : DiagramCommandZoomBase
    {
        public DiagramCommandZoomIn()
            : base()
        {
            Descriptor = Localizable.Commands.DiagramCommandZoomIn;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ZoomIn16);
        }

        protected override void Perform()
        {
            DiagramView.ZoomIn();
        }
    }
}
