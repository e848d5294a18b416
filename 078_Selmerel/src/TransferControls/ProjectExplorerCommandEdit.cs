/*
 * Registers a project explorer edit command with its localized descriptor and a copy icon resized
 * to 16 by 16 pixels for both menu and toolbar.
 */
namespace Selmerel.TransferControls
{
    using Selmerel.Core;
    using Selmerel.Localization;
    using WindowsControls;

    internal class ProjectExplorerCommandEdit : ProjectExplorerCommandBase
    {
        public ProjectExplorerCommandEdit()
        {
            this.Descriptor = Localizable.Commands.ProjectExplorerCommandEdit;

            var image = IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.Copy16), 16, 16);

            this.MenuImage = image;
            this.ToolbarImage = image;
        }

        protected override void Perform()
        {
        }
    }
}
