/*
 * Variant of ProjectExplorerCommandRun that only swaps the descriptor and the RunAll icon. It
 * leaves IsPushDown false and inherits all running behaviour.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandRunAllItems : ProjectExplorerCommandRun
    {
        public ProjectExplorerCommandRunAllItems()
        {
            Descriptor = Localizable.Commands.ProjectExplorerCommandRunAllItems;
            MenuImage = IconManager.GetImage(Localizable.Images.RunAll16);
            ToolbarImage = MenuImage;
        }
    }
}
