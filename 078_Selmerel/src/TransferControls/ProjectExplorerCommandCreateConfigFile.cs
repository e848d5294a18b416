/*
 * Folder command named NewConfigFile that asks the IDE to create a new document of the ConfigFile
 * file type, passing ConfigFile as the first argument. It reads nothing from the selected folder
 * itself.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    class ProjectExplorerCommandCreateConfigFile : ProjectExplorerFolderCommandBase
    {
        public ProjectExplorerCommandCreateConfigFile()
        {
            Name = "NewConfigFile";
            Descriptor = Localizable.Commands.ProjectExplorerCommandCreateConfigFile;
            var image = IconManager.GetImage(Localizable.Images.ConfigFile);

            MenuImage = image;
            ToolbarImage = image;
        }

        protected override void Perform()
        {
            IdeManager.Instance.CreateNewDocument("ConfigFile", FileType.ConfigFile);
        }

    }
}
