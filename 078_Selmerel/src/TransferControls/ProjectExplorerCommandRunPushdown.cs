/*
 * Variant of ProjectExplorerCommandRun with its own descriptor and icon. It sets IsPushDown, so
 * non-Dp jobs start with pushdown on source and target; Dp files run as in the base.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandRunPushdown : ProjectExplorerCommandRun
    {
        public ProjectExplorerCommandRunPushdown()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandRunPushdown;
            MenuImage = IconManager.GetImage(Localizable.Images.RunPushdown16);
            ToolbarImage = MenuImage;
            IsPushDown = true;
        }
    }
}
