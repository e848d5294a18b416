/*
 * Variant of ProjectExplorerCommandRun with an all-items descriptor and its own icon. Setting
 * IsPushDown makes every non-Dp job start with pushdown on source and target.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandRunAllItemsPushdown : ProjectExplorerCommandRun
    {
        public ProjectExplorerCommandRunAllItemsPushdown()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandRunAllItemsPushdown;
            MenuImage = IconManager.GetImage(Localizable.Images.RunAllPushdown16);
            ToolbarImage = MenuImage;
            IsPushDown = true;
        }
    }
}
