/*
 * Configures the extension-update base command for a single file, with OldExtension AiTool,
 * NewExtension Tf and IsFolderCommand false. PopupEnabled applies the base check first, then
 * requires a selected file node whose type is TransformationFlow.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;

namespace Selmerel.TransferControls
{
    internal class ProjectExplorerCommandUpdateAiToolFlowFileExtension : ProjectExplorerCommandUpdateFileExtensionBase
    {
        public ProjectExplorerCommandUpdateAiToolFlowFileExtension()
        {
            Descriptor = new LocalizableCommand
            {
                MenuItemText = "Update Extension to .Tf",
                TooltipText = "Updates the file extension from .AiTool to .Tf and updates all references in the project"
            };
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Rename16);
        }

        protected override string OldExtension => "AiTool";
        protected override string NewExtension => "Tf";
        protected override bool IsFolderCommand => false;

        public override bool PopupEnabled
        {
            get
            {
                if (!base.PopupEnabled) return false;

                var fileNode = ProjectTree?.SelectedNode as FileNodeWPF;
                // A null tree, no selection or a non-file node all end here with the command
                // disabled.
                if (fileNode == null) return false;

                // Only enable for .AiTool files
                return fileNode.FilePath.GetFileType() == FileType.TransformationFlow;
            }
        }
    }
}
