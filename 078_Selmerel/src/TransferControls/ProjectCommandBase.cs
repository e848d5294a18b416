using System;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using FileBrowserOptions = Selmerel.DataContracts.FileBrowserOptions;
using FileUsage = Selmerel.Core.FileUsage;
using Application = System.Windows.Application;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Base for project commands. It supplies the controller and a save-path prompt that works for
    /// both cloud and local deployments.
    /// </summary>
    abstract class ProjectCommandBase : CommandBaseWPF
    {
        
        protected ProjectCommandBase()
        {
            Category = "Project";
            ToolbarImage = MenuImage = IconManager.MissingIconImage;
            
        }

        protected bool ProjectLoading => Controller?.ProjectLoading ?? false;

        /// <summary>
        /// Ready means a project is loaded and is not still loading.
        /// </summary>
        protected bool ProjectIsReady=>Controller is { ProjectLoading: false, Project: not null };

        protected ProjectController Controller => ProjectController.Instance;

        /// <summary>
        /// Returns the chosen path, or an empty string when the user cancels or declines to pick
        /// again.
        /// </summary>
        protected string GetProjectFilePath(FileType fileType=FileType.TransferFlow, string tagForNextTimeDefault="ProjectFile")
        {
            IFileContext context = !JaldaLinContext.IsCloudDeployment
                ? ProjectController.Instance.GetProjectContext() 
                : JaldaLinContext.Client.ResourceCatalogContext;
            
            if (JaldaLinContext.IsCloudDeployment)
            {
                // Cloud projects may not be saved in a root folder. The user is asked to pick
                // again until they choose another folder or answer No.
                do
                {
                    var path = GetFileInCloudForWrite(fileType, tagForNextTimeDefault, context);
                    if (string.IsNullOrWhiteSpace(path)) return string.Empty;
                    if(!IsOnRootDirectory(path)) return path;
                } while (InfoBoxWPF.ShowYesNo(Application.Current.MainWindow, Messages.YouCannotCreateProjectInRootDirectory.Text)==MessageBoxResult.Yes);
                
                return string.Empty;
            }
            
            return GetFileToWrite(Strings.NewProjectFile, fileType, tagForNextTimeDefault);
        }

        private static string GetFileInCloudForWrite(FileType fileType, string tagForNextTimeDefault, IFileContext context)
        {
            var fileBrowserOptions = new FileBrowserOptions
            {
                Context = context,
                Usage = FileUsage.Write,
                IsDirectory = false,
                PriorityFileType = fileType,
                FileTypes = new[]
                {
                    fileType
                },
                DirectoryDefaultTag = tagForNextTimeDefault
            };
            // Null from the browser is mapped to an empty string, so callers only need a
            // whitespace check.
            return BaseControls.GetFilePathUIWPF.FileBrowserInvoker.GetFilePath(fileBrowserOptions) ?? string.Empty;
        }

        /// <summary>
        /// A root path splits into two tokens once the connection prefix is removed. The exact
        /// tokens depend on that prefix format. Empty paths count as root.
        /// </summary>
        private bool IsOnRootDirectory(string path)
        {
            if (string.IsNullOrEmpty(path)) return true;
            var strippedPath = PathAndConnection.GetPathWithoutCp(path);
            var tokens = strippedPath.Split('\\');
            return tokens.Length == 2;
        }
    }
    /// <summary>
    /// Base for commands that need a project that is fully loaded.
    /// </summary>
    abstract class ProjectCommandActiveProjectBase : ProjectCommandBase
    {
        public override bool Enabled => ProjectIsReady;

        public override bool PopupEnabled => ProjectIsReady;
    }
}
