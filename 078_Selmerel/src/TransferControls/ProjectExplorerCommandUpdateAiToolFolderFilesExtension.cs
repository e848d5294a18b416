/*
 * Configures the extension-update base command to change AiTool files to Tf across a folder, with
 * IsFolderCommand true. It does not override PopupEnabled, so the base class alone decides when it
 * is enabled. By contrast, the AI folder variant also requires a selected folder node.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandUpdateAiToolFolderFilesExtension : ProjectExplorerCommandUpdateFileExtensionBase
    {
        protected override string OldExtension => "AiTool";
        protected override string NewExtension => "Tf";
        protected override bool IsFolderCommand => true;

        public ProjectExplorerCommandUpdateAiToolFolderFilesExtension()
        {
            Descriptor = new LocalizableCommand
            {
                MenuItemText = "Update .AiTool Files to .Tf",
                TooltipText = "Updates all .AiTool file extensions to .Tf in this folder and subfolders, and updates all references in the project"
            };
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Rename16);
        }
    }
}
