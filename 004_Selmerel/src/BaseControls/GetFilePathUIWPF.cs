/*
 * Static helpers that ask the user for a path and return it, or null when the local dialog is
 * cancelled. Every overload ends in the array-based one, which in cloud deployments passes the
 * request to FileBrowserInvoker and otherwise shows FileSelectionDialogWPF.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using System.Windows;

namespace Selmerel.BaseControls
{
    public class GetFilePathUIWPF
    {
        /// <summary>
        /// Must be assigned before a call in a cloud deployment, where GetFilePath invokes it
        /// without a null check.
        /// </summary>
        public static IFileBrowserInvoker FileBrowserInvoker { get; set; }
        public static string GetFilePath(Window owner, FileType fileType, FileUsage usage)
        {
            return GetFilePath(owner, new[] { fileType }, usage);
        }

        public static string GetFilePath(Window owner, FileType[] fileTypes, FileUsage usage)
        {
            return GetFilePath(owner, fileTypes, usage, string.Empty, false);
        }

        /// <summary>
        /// The options' DirectoryDefaultTag is passed as the start directory argument.
        /// </summary>
        public static string GetFilePath(Window owner, FileBrowserOptions options)
        {
            return GetFilePath(owner, options.FileTypes, options.Usage, options.FilePath, options.IsDirectory, options.DirectoryDefaultTag);
        }

        public static string GetFilePath(Window owner, FileType fileType, FileUsage usage, string filePath, bool isDirectory = false, string startDirectory = null)
        {
            return GetFilePath(owner, new[] { fileType }, usage, filePath, isDirectory, startDirectory);
        }

        public static string GetFilePath(Window owner, FileType[] fileTypes, FileUsage usage, string filePath, bool isDirectory = false, string startDirectory = null)
        {
            // Here startDirectory is not used; the request uses the resource catalog context, a
            // fixed default tag and all supported types as priority, and the invoker's return
            // value is passed back unchanged.
            if (JaldaLinContext.IsCloudDeployment)
            {
                var fileBrowserOptions = new FileBrowserOptions
                {
                    Context = JaldaLinContext.Client.ResourceCatalogContext,
                    Usage = usage,
                    IsDirectory = isDirectory,
                    PriorityFileType = FileType.AllSupported,
                    FileTypes = fileTypes,
                    DirectoryDefaultTag = "_FileOpenDefaultTag",
                    FilePath = filePath
                };
                return FileBrowserInvoker.GetFilePath(fileBrowserOptions);
            }
            var dialog = new FileSelectionDialogWPF(fileTypes, usage, filePath, isDirectory, startDirectory) { IsDirectory = isDirectory };

            if (dialog.Show() == MessageBoxResult.OK)
            {
                filePath = dialog.FilePath;
                return filePath;
            }

            return null;
        }
    }
}
