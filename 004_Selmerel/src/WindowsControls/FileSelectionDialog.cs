using System;
using System.Windows.Forms;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// The WinForms callers' file dialog: takes the FileTypes flags and answers with a DialogResult;
    /// the platform dialogs are shown through FileSelectionDialogWPF.
    /// </summary>
    public class FileSelectionDialog
    {
        public string AdditionalFilters;
        public bool AddCombinedFilter = true;
        public string CombinedFilterDescription = string.Empty;
        public string FilePath;
        public string[] FilePaths;
        public FileTypes FileTypes;
        public string InitialDirectory;
        public bool IsDirectory;
        public bool MultiSelect;
        public string Title;
        public FileUsage Usage;

        public FileSelectionDialog(FileTypes fileTypes, FileUsage usage, string filePath = "", bool isDirectory = false, string initialDir = null)
        {
            FileTypes = fileTypes;
            Usage = usage;
            FilePath = filePath;
            IsDirectory = isDirectory;
            InitialDirectory = isDirectory ? initialDir ?? filePath : initialDir;
        }

        public string DirectoryPath
        {
            get
            {
                if (string.IsNullOrEmpty(FilePath) || !Common.IsFilePathValid(FilePath))
                {
                    return string.Empty;
                }
                return Selmerel.Core.FilePath.GetDirectoryName(FilePath, true);
            }
        }

        /// <summary>
        /// Each flag set in FileTypes maps to the FileType of the same name; flags without one are skipped.
        /// </summary>
        public FileType[] GetFileTypeList()
        {
            var list = new List<FileType>();
            foreach (FileTypes flag in Enum.GetValues(typeof(FileTypes)))
            {
                if (flag != FileTypes.None && FileTypes.HasFlag(flag) && Enum.TryParse(flag.ToString(), true, out FileType fileType))
                {
                    list.Add(fileType);
                }
            }
            return list.ToArray();
        }

        public DialogResult Show()
        {
            // The platform dialog saves only for FileUsage.Write; every other usage opens.
            var usage = Usage == FileUsage.Write ? FileUsage.Write : FileUsage.Read;
            var dialog = new FileSelectionDialogWPF(GetFileTypeList(), usage, FilePath ?? string.Empty, IsDirectory, InitialDirectory)
            {
                AdditionalFilters = AdditionalFilters,
                AddCombinedFilter = AddCombinedFilter,
                CombinedFilterDescription = CombinedFilterDescription,
                InitialDirectory = InitialDirectory,
                MultiSelect = MultiSelect,
                Title = Title
            };
            var result = dialog.Show() == System.Windows.MessageBoxResult.OK ? DialogResult.OK : DialogResult.Cancel;
            FilePath = dialog.FilePath;
            FilePaths = dialog.FilePaths;
            return result;
        }
    }
}
