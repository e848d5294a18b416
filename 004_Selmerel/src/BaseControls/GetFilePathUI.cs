using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// WinForms twin of GetFilePathUIWPF: cloud deployments use the same FileBrowserInvoker;
    /// otherwise the native WinForms dialog is shown. Returns null when the user cancels.
    /// </summary>
    public class GetFilePathUI
    {
        public static string GetFilePath(IWin32Window owner, FileTypes fileTypes, FileUsage usage = FileUsage.Read, string filePath = null, bool isDirectory = false, string startDirectory = null)
        {
            var types = ToFileTypes(fileTypes);
            if (JaldaLinContext.IsCloudDeployment)
                return GetFilePathUIWPF.GetFilePath(null, types, usage, filePath, isDirectory, startDirectory);

            try
            {
                if (isDirectory)
                {
                    // Start folder preference: the current path if it exists, then startDirectory.
                    var currentDirectory = string.Empty;
                    if (!string.IsNullOrEmpty(filePath) && Core.Common.IsFilePathValid(filePath) && Core.FilePath.DirectoryExists(filePath, null))
                        currentDirectory = filePath;
                    else if (!string.IsNullOrEmpty(startDirectory) && Core.Common.IsFilePathValid(startDirectory) && Core.FilePath.DirectoryExists(startDirectory, null))
                        currentDirectory = startDirectory;

                    using var folderDialog = new FolderBrowserDialog { SelectedPath = currentDirectory, InitialDirectory = currentDirectory };
                    return folderDialog.ShowDialog(owner) == DialogResult.OK ? folderDialog.SelectedPath : null;
                }

                using FileDialog dialog = usage == FileUsage.Read ? new OpenFileDialog() : new SaveFileDialog();
                // As in the WPF dialog: open never insists the file exists; path and name checks and
                // the automatic extension apply only when saving.
                dialog.CheckFileExists = false;
                dialog.CheckPathExists = usage == FileUsage.Write;
                dialog.AddExtension = usage == FileUsage.Write;
                dialog.ValidateNames = usage == FileUsage.Write;
                dialog.Title = usage == FileUsage.Read ? Localizable.Strings.Open : Localizable.Strings.Save;
                dialog.Filter = GetFilter(fileTypes, types);
                if (!string.IsNullOrEmpty(filePath) && Core.Common.IsFilePathValid(filePath))
                    dialog.FileName = filePath;

                return dialog.ShowDialog(owner) == DialogResult.OK ? dialog.FileName : null;
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(owner, ex);
                return null;
            }
        }

        /// <summary>
        /// Maps each flag set in the WinForms file kinds to the FileType of the same name.
        /// </summary>
        private static FileType[] ToFileTypes(FileTypes fileTypes)
        {
            var result = new List<FileType>();
            foreach (FileTypes flag in Enum.GetValues(typeof(FileTypes)))
            {
                if (flag != FileTypes.None && fileTypes.HasFlag(flag) && Enum.TryParse(flag.ToString(), true, out FileType fileType))
                    result.Add(fileType);
            }
            return result.ToArray();
        }

        /// <summary>
        /// One entry per file kind; with more than one kind a combined entry goes first, as in the
        /// WPF dialog. A kind with no FileType of its name gets a filter built from its name.
        /// </summary>
        private static string GetFilter(FileTypes fileTypes, FileType[] types)
        {
            var filters = new List<string>();
            foreach (FileTypes flag in Enum.GetValues(typeof(FileTypes)))
            {
                if (flag == FileTypes.None || !fileTypes.HasFlag(flag))
                    continue;
                filters.Add(Enum.TryParse(flag.ToString(), true, out FileType fileType) ? fileType.GetFilterString() : $"{flag} Files (*.{flag})|*.{flag}");
            }
            if (types.Length > 1)
                filters.Insert(0, types.GetFilterWithDescription(string.Empty));
            return filters.ToDelimitedString("|");
        }
    }
}
