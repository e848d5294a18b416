using System;
using static Selmerel.BaseControls.GetFilePathUIWPF;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Opens the cloud file browser for project files, starting in the folder of the current item.
    /// </summary>
    class CloudProjectExplorerCommandOpenFolder : ProjectExplorerFolderCommandBase
    {
        public CloudProjectExplorerCommandOpenFolder()
        {
            Descriptor = Commands.CloudProjectExplorerCommandOpenFolder;
            ToolbarImage = MenuImage = IconManager.GetImage(Images.OpenFolder16);
        }

        public override bool PopupEnabled => true;

        protected override void Perform()
        {
            var filePath = Controller.Project.GetPath(CurrentItem);
            // A trailing backslash makes the browser treat the path as a directory to open in; an
            // empty or blank path is passed through as is.
            filePath = string.IsNullOrWhiteSpace(filePath) || filePath.EndsWith(@"\") ? filePath : filePath + @"\";

            var fileBrowserOptions = new FileBrowserOptions
            {
                Context = JaldaLinContext.Client.ResourceCatalogContext,
                Usage = FileUsage.Read,
                IsDirectory = false,
                PriorityFileType = FileType.Unknown,
                FileTypes = new[]
                {
                     FileType.Project
                },
                DirectoryDefaultTag = "_FileOpenDefaultTag",

                // To set the default opening directory for file browser!
                FilePath = filePath
            };
            // The chosen path is discarded; this command only browses.
            FileBrowserInvoker.GetFilePath(fileBrowserOptions);
        }
    }
}
