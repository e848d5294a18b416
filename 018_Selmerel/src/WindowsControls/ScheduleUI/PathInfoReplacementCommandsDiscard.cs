/*
 * Popup command that clears the selected parameter's pending NewValue through ClearChanges. It
 * shows the Clear image and keeps the base enabling rules.
 */
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
    class PathInfoReplacementCommandsDiscard : PathInfoReplacementCommandsBase
    {
        public PathInfoReplacementCommandsDiscard()
        {
            Descriptor = Localizable.Commands.PathInfoReplacementCommandsDiscard;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Clear);
        }

        protected override void Perform()
        {
           Control.ClearChanges();
        }
    }
}
