/*
 * Configures the extension-update base command for a single file, with OldExtension AI,
 * NewExtension Aif and IsFolderCommand false. PopupEnabled narrows the base check so the command
 * applies only when the selected tree node is a file whose type is ArithmeticExpressions.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandUpdateAiFileExtension : ProjectExplorerCommandUpdateFileExtensionBase
    {
        public ProjectExplorerCommandUpdateAiFileExtension()
        {
            Descriptor = new LocalizableCommand
            {
                MenuItemText = "Update Extension to .aif",
                TooltipText = "Updates the file extension from .ai to .aif and updates all references in the project"
            };
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Rename16);
        }

        protected override string OldExtension => "AI";
        protected override string NewExtension => "Aif";
        protected override bool IsFolderCommand => false;

        public override bool PopupEnabled
        {
            get
            {
                if (!base.PopupEnabled) return false;

                // A missing tree, an empty selection or a folder node all make this null, which
                // disables the command.
                var fileNode = ProjectTree?.SelectedNode as FileNodeWPF;
                if (fileNode == null) return false;

                // Only enable for .ai files
                return fileNode.FilePath.GetFileType() == FileType.ArithmeticExpressions;
            }
        }
    }
}
