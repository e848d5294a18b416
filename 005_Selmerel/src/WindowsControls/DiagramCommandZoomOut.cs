/*
 * A zoom command that, when performed, steps the selected document's diagram view one zoom level
 * out, using one icon for both menu and toolbar.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class DiagramCommandZoomOut : DiagramCommandZoomBase
    {
        public DiagramCommandZoomOut()
            : base()
        {
            Descriptor = Localizable.Commands.DiagramCommandZoomOut;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.ZoomOut16);
        }

        protected override void Perform()
        {
            DiagramView.ZoomOut();
        }
    }
}
