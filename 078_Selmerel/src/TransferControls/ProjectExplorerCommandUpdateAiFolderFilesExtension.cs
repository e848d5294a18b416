/*
 * Configures the extension-update base command to change AI files to Aif across a folder, with
 * IsFolderCommand true. PopupEnabled adds one condition to the base check: the selected tree node
 * must be a folder node. Files inside are not type-checked here.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandUpdateAiFolderFilesExtension : ProjectExplorerCommandUpdateFileExtensionBase
    {
        public ProjectExplorerCommandUpdateAiFolderFilesExtension()
        {
            Descriptor = new LocalizableCommand
            {
                MenuItemText = "Update .ai Files to .aif",
                TooltipText = "Updates all .ai file extensions to .aif in this folder and subfolders, and updates all references in the project"
            };
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Rename16);
        }

        protected override string OldExtension => "AI";
        protected override string NewExtension => "Aif";
        protected override bool IsFolderCommand => true;

        public override bool PopupEnabled
        {
            get
            {
                if (!base.PopupEnabled) return false;

                // False when ProjectTree is null or the selection is not a folder node.
                return ProjectTree?.SelectedNode is FolderNodeWPF;
            }
        }
    }
}
