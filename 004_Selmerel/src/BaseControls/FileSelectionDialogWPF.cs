/*
 * Wraps the platform's open, save and folder dialogs behind public fields: callers pick a
 * constructor or set fields, call Show, then read Result, FilePath and FilePaths. Show branches on
 * IsDirectory. In folder mode it runs ShowFolderDialog, which stores Result, and
 * ProcessSelectedPaths then shapes the chosen folders. In file mode it builds an OpenFileDialog
 * for FileUsage.Read or a SaveFileDialog otherwise, with the filter string from GetFilter.
 * Exceptions thrown while a dialog is shown are reported through InfoBoxWPF and become Cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Microsoft.Win32;

namespace Selmerel.BaseControls
{
    public class FileSelectionDialogWPF
    {
        public bool AddExtension;
        public string AdditionalFilters;
        /// <summary>
        /// Empty when FilePath is null, empty or fails Core.Common.IsFilePathValid; otherwise the
        /// directory part taken from Core.FilePath.GetDirectoryName.
        /// </summary>
        public string DirectoryPath
        {
            get
            {
                if (string.IsNullOrEmpty(FilePath))
                {
                    return string.Empty;
                }
                if (Core.Common.IsFilePathValid(FilePath))
                {
                    return Core.FilePath.GetDirectoryName(FilePath, true);
                }
                return string.Empty;
            }
        }
        public string FilePath;
        public string[] FilePaths;
        public FileType[] FileTypeList;
        public string Filter;
        public string InitialDirectory;
        public bool IsDirectory;
        public bool MultiSelect;
        public MessageBoxResult Result;
        public string Title;
        public FileUsage Usage;

        /// <summary>
        /// When true and more than one file type is listed, GetFilter puts a combined entry first.
        /// </summary>
        public bool AddCombinedFilter = true;

        public string CombinedFilterDescription = String.Empty;

        /// <summary>
        /// Wraps the single type in a one-element array and defers to the array constructor.
        /// </summary>
        public FileSelectionDialogWPF(FileType fileTypes, FileUsage usage, string filePath, bool isDirectory = false, string initialDir = null)
              : this(new FileType[] { fileTypes }, usage, filePath, isDirectory, initialDir)
        {
        }

        public FileSelectionDialogWPF(FileType[] fileTypes, FileUsage usage, string filePath, bool isDirectory = false, string initialDir = null)
        {
            FileTypeList = fileTypes;
            Usage = usage;
            FilePath = filePath;
            IsDirectory = isDirectory;

            // Set the initial directory when selecting a folder
            if (IsDirectory)
            {
                InitialDirectory = filePath;
            }

            // An explicit initialDir replaces filePath as the folder dialog's start, but only in
            // directory mode; for file dialogs InitialDirectory stays unset here and must be
            // assigned through the field.
            if (isDirectory && initialDir != null)
            {
                InitialDirectory = initialDir;
            }
        }

        /// <summary>
        /// Picks files to read, optionally several; FilePath and InitialDirectory stay null, so the
        /// dialog opens with no preset name or folder.
        /// </summary>
        public FileSelectionDialogWPF(FileType[] fileTypes, bool multiSelect)
        {
            FileTypeList = fileTypes;
            Usage = FileUsage.Read;
            MultiSelect = multiSelect;
        }

        /// <summary>
        /// Shows the dialog modally and returns the outcome, which is also kept in Result. In file
        /// mode, on OK FilePath holds the chosen name (and FilePaths all names with MultiSelect),
        /// and on Cancel FilePath is emptied; in folder mode FilePath or FilePaths changes only on
        /// OK.
        /// </summary>
        public MessageBoxResult Show()
        {
            FileDialog dialog = null;
            string currentDirectory = string.Empty;
            string initialDir = string.Empty;

            if (IsDirectory)
            {
                //choose folder
                var result = new string[0];
                // The start folder is FilePath if it names a valid existing directory, else
                // InitialDirectory under the same checks, else an empty string.
                try
                {
                    if (!string.IsNullOrEmpty(FilePath) && Core.Common.IsFilePathValid(FilePath) && Core.FilePath.DirectoryExists(FilePath, null))
                    {
                        currentDirectory = FilePath;
                        result = GetDirectories(currentDirectory);
                    }
                    else if (!string.IsNullOrEmpty(InitialDirectory) && Core.Common.IsFilePathValid(InitialDirectory) && Core.FilePath.DirectoryExists(InitialDirectory, null))
                    {
                        currentDirectory = InitialDirectory;
                        result = GetDirectories(currentDirectory);
                    }
                    else
                    {
                        result = GetDirectories(currentDirectory);
                    }
                }
                catch (Exception ex)
                {
                    InfoBoxWPF.ShowError(ex);
                    Result = MessageBoxResult.Cancel;
                }

                // Result was set by ShowFolderDialog, or to Cancel if it threw; with MultiSelect
                // all folders are kept, otherwise only the first.
                if (Result == MessageBoxResult.OK)
                {
                    if (MultiSelect)
                    {
                        FilePaths = result;
                    }
                    else
                    {
                        FilePath = result.First();
                    }
                }

                return Result;
            }
            else
            {
                // Cloud paths and folders that do not exist are not used as the start folder; the
                // empty string is passed instead.
                if (!CloudPath.IsCloudPath(InitialDirectory) && !string.IsNullOrEmpty(InitialDirectory) && Core.Common.IsFilePathValid(InitialDirectory) && Core.FilePath.DirectoryExists(InitialDirectory, null))
                {
                    initialDir = InitialDirectory;
                }

                if (Usage == FileUsage.Read)
                {
                    dialog = new OpenFileDialog() { Multiselect = MultiSelect };
                }
                else
                {
                    dialog = new SaveFileDialog();
                }
                // The chosen file's existence is never enforced; path checks, automatic extension
                // and name validation apply only when writing.
                dialog.CheckFileExists = false;
                dialog.CheckPathExists = Usage == FileUsage.Write;
                dialog.AddExtension = Usage == FileUsage.Write;
                dialog.InitialDirectory = initialDir;
                if (!string.IsNullOrEmpty(Title))
                {
                    dialog.Title = Title;
                }
                else
                {
                    if (Usage == FileUsage.Read)
                    {
                        dialog.Title = Strings.Open;
                    }
                    else
                    {
                        dialog.Title = Strings.Save;
                    }
                }

                dialog.Filter = GetFilter();
                dialog.ValidateNames = Usage == FileUsage.Write;
                // A valid preset path pre-fills the file name box.
                if (!string.IsNullOrEmpty(FilePath) && Core.Common.IsFilePathValid(FilePath))
                {
                    dialog.FileName = FilePath;
                }

                try
                {
                    Result = dialog.ShowDialog() == true ? MessageBoxResult.OK : MessageBoxResult.Cancel;
                }
                catch (Exception ex)
                {
                    InfoBoxWPF.ShowError(ex);
                    Result = MessageBoxResult.Cancel;
                }

                if (Result == MessageBoxResult.OK)
                {
                    FilePath = dialog.FileName;
                    if (MultiSelect)
                    {
                        FilePaths = dialog.FileNames;
                    }
                }
                else
                {
                    FilePath = string.Empty;
                }
                return Result;
            }
        }

        /// <summary>
        /// Runs the folder picker from currentDirectory and turns its outcome into the paths Show
        /// stores.
        /// </summary>
        private string[] GetDirectories(string currentDirectory)
        {
            var (selectedPaths, dialogResult) = ShowFolderDialog(currentDirectory);
            return ProcessSelectedPaths((selectedPaths, dialogResult), currentDirectory);
        }

        /// <summary>
        /// Stores the outcome in Result before returning it with FolderNames, so Show can read
        /// Result after GetDirectories returns.
        /// </summary>
        private (string[], MessageBoxResult) ShowFolderDialog(string currentDirectory)
        {
            var dialog = new OpenFolderDialog { Multiselect = MultiSelect, Title = Title, FolderName = currentDirectory };
            var result = dialog.ShowDialog() == true ? MessageBoxResult.OK : MessageBoxResult.Cancel;
            Result = result;
            return (dialog.FolderNames, result);
        }

        /// <summary>
        /// On anything but OK returns the start folder alone. On Windows all selected folders are
        /// returned; elsewhere only the first, with a trailing separator trimmed, so "/data/in/"
        /// becomes "/data/in".
        /// </summary>
        private string[] ProcessSelectedPaths((string[] selectedPaths, MessageBoxResult result) dialogResult, string currentDirectory)
        {
            if (dialogResult.result != MessageBoxResult.OK)
            {
                return new[] { currentDirectory };
            }

            if (JaldaLinContext.IsWindows)
            {
                return dialogResult.selectedPaths;
            }

            return new[] { dialogResult.selectedPaths[0].TrimEnd(System.IO.Path.DirectorySeparatorChar) };
        }

        /// <summary>
        /// One entry per file type in list order, then AdditionalFilters if set, joined with "|" as
        /// the dialog Filter format expects. With two types and AdditionalFilters the order is
        /// combined, first type, second type, additional; the dialog selects the first entry by
        /// default.
        /// </summary>
        private string GetFilter()
        {
            var filters = new List<string>();
            FileTypeList.ForEach(fileType => filters.Add(fileType.GetFilterString()));

            if (!string.IsNullOrEmpty(AdditionalFilters))
            {
                filters.Add(AdditionalFilters);
            }

            if (this.AddCombinedFilter && this.FileTypeList.Length > 1)
            {
                filters.Insert(0, this.FileTypeList.GetFilterWithDescription(this.CombinedFilterDescription));
            }
            return filters.ToDelimitedString("|");
        }
    }
}
