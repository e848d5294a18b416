/*
 * Lets the user pick a project file and opens it. The path comes either from the product's own
 * file browser, limited to project files, or from the base class's standard open prompt, depending
 * on a client setting. A blank result ends the command. The file context is the resource catalog
 * one in cloud deployments and the project controller's context otherwise. It is chosen the same
 * way both when browsing and when opening.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.TransferControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Versioning;

using Selmerel.WindowsControls;
using Binding = System.Windows.Data.Binding;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Orientation = System.Windows.Controls.Orientation;
using Selmerel.Transfer;
using System;

namespace Selmerel.TransferControls
{
    internal class ProjectCommandOpenProject : ProjectCommandBase
    {
        #region Constructor

        public ProjectCommandOpenProject()
        {
            Descriptor = Localizable.Commands.ProjectCommandOpenProject;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.OpenFolder16);
            IsAsync = true;
        }

        #endregion

        #region Methods

        public override bool Enabled => true;

        protected override async Task PerformAsync()
        {
            var filePath = GetProjectFilePath("Project");

            // A null or blank path, such as the one left by a cancelled dialog, ends the command.
            if (string.IsNullOrWhiteSpace(filePath)) 
                return;

            IFileContext fileContext = JaldaLinContext.IsCloudDeployment ? JaldaLinContext.Client.ResourceCatalogContext : ProjectController.Instance.GetProjectContext();

            await Controller.OpenProjectAsync(filePath, fileContext, true, true);
        }

        /// <summary>
        /// nextTimeDefault reaches only the standard prompt; the custom browser ignores it.
        /// </summary>
        private string GetProjectFilePath(string nextTimeDefault)
        {
            return GetLocalProjectPath(nextTimeDefault);
        }

        private string GetLocalProjectPath(string nextTimeDefault)
        {
            string filePath;
            IFileContext fileContext = JaldaLinContext.IsCloudDeployment ? JaldaLinContext.Client.ResourceCatalogContext : ProjectController.Instance.GetProjectContext();

            if (JaldaLinContext.Client.UseSelmerelFileBrowser)
            {
                var dialog = new FormFilePathBrowserControlWPF
                {
                    FileContext = fileContext,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };

                dialog.FilePathBrowserControl.FileTypes = new[] { FileType.Project };
                dialog.FilePathBrowserControl.SelectedFileType = new[] { FileType.Project };
                // Starts empty so that a cancelled dialog yields an empty path.
                filePath = string.Empty;

                if (dialog.ShowDialog() == true)
                {
                    // A null path from the dialog is turned into an empty string.
                    filePath = dialog.FilePathString ?? "";
                }
            }
            else
            {
                filePath = GetFileToRead(Localizable.Strings.ProjectFile, FileType.Project, nextTimeDefault);
            }

            return filePath;
        }

        #endregion        
    }
}
