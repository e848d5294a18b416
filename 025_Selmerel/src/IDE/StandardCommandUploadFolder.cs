/*
 * Variant of the upload command that lets the user choose local directories and uploads each one
 * as a whole folder through the inherited RunUpload.
 */
using System.Collections.Generic;
using System.Security.Authentication;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;

namespace Selmerel.IDE
{
    public class StandardCommandUploadFolder : StandardCommandUpload
    {
        public StandardCommandUploadFolder()
        {
            Category = "File";
            Name = "UploadFolder";
            Descriptor = Localizable.Commands.FilePathBrowserControlUploadFolder;
            MenuImage = ToolbarImage = GetImage(Localizable.Images.UploadFolderOnCloud);
            // Removes the Ctrl+U shortcut the base constructor just added, so that key stays with
            // file upload.
            ShortcutKeys.Clear();
        }
        public override bool Enabled => true;

        public override bool Visible => JaldaLinContext.IsCloudDeployment;

        protected override async void Perform()
        {
            string[]? directoriesToUpload =
                CommandBaseWPF.GetLocalDirectories("Upload Directory", null);
            
            if(directoriesToUpload == null || directoriesToUpload.Length < 1)
                return;
            
            // Each directory gets its own RunUpload call, with its own progress window, result
            // message and output log. A non-authentication failure is reported inside RunUpload
            // and the loop moves on to the next directory.
            foreach (string directory in directoriesToUpload)
            {
                var directories =
                    new List<FSItem>
                    {
                        new FSItem { FullName = directory, IsDirectory = true }
                    };
                try
                {
                    await RunUpload(directories);
                }
                catch (AuthenticationException)
                {
                    // Already shown to the user by RunUpload; the remaining folders are not tried.
                    return;
                }
            }
        }
    }
}
