/*
 * A diagram command that, when performed, zooms the selected document's diagram view to fit its
 * window, using one icon for both menu and toolbar.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class DiagramCommandZoomFit : DiagramCommandBase
    {
        public DiagramCommandZoomFit()
            : base()
        {
            Descriptor = Localizable.Commands.DiagramCommandZoomFit;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.FitToWindow16);
        }

        protected override void Perform()
        {
            DiagramView.ZoomToFit();
        }
    }
}
