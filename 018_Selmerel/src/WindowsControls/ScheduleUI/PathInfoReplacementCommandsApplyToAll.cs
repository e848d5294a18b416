/*
 * Popup command that passes the parameter selected in the grid to the document's UpdateDistinct
 * through ApplyChangeToAll. It shows the Add image and keeps the base enabling rules.
 */
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls.ScheduleUI
{
    class PathInfoReplacementCommandsApplyToAll : PathInfoReplacementCommandsBase
    {
        public PathInfoReplacementCommandsApplyToAll()
        {
            Descriptor = Localizable.Commands.PathInfoReplacementCommandsApplyToAll;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Add);
        }

        protected override void Perform()
        {
            Control.ApplyChangeToAll();
        }
    }
}
