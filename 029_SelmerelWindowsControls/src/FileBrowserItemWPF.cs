/*
 * Wraps a file-system item as a bindable row for a WPF file browser list. The factory methods turn
 * an FSItem into display strings and typed properties, pick an image key from the extension and
 * attach the parent list control. Setting ImageKey or Parent looks up the large and small image
 * sources again in the parent's image lists. Renaming in place runs BeginEdit then EndEditAsync:
 * the parent can cancel the start and can reject the new name asynchronously. IsEditing and
 * Foreground raise PropertyChanged so bound views update.
 */
using Selmerel.Core;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Size = System.Windows.Size;

namespace Selmerel.WindowsControls
{
    public class FileBrowserItemWPF : IListItemFileBrowserBase, System.ComponentModel.INotifyPropertyChanged
    {
        private bool _isEditing;
        
        public ImageSource SmallImage { get; set; }
        
        public ImageSource LargeImage { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public long? Size { get; set; }

        public DateTime? ModifiedTime { get; set; }

        public FSItem FSItem { get; set; }

        public string Extension { get; set; }

        public string ToolTipText { get; set; }

        /// <summary>
        /// Raises PropertyChanged so a bound view can switch between the plain label and the edit
        /// box.
        /// </summary>
        public bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                _isEditing = value;
                OnPropertyChanged();
            }
        }

        public string TempEditText { get; set; } = String.Empty;

        private string _imageKey;
        /// <summary>
        /// Each assignment calls SetImages. In CreateItem the initializer sets ImageKey before
        /// Parent, so the first lookup finds no parent and yields null images; the Parent setter
        /// then resolves them again with the key already in place.
        /// </summary>
        public string ImageKey
        {
            get { return _imageKey; }
            set
            {
                _imageKey = value;
                SetImages();
            }
        }

        public  FileBrowserListControlWPF _parent;
        public FileBrowserListControlWPF Parent
        {
            get { return _parent; }
            set { _parent = value; SetImages(); }
        }

        private void SetImages()
        {
            // The null-conditional chain leaves an image null instead of throwing when there is no
            // parent, image list or matching image.
            LargeImage = Parent?.LargeImageList?.GetImage(ImageKey)?.Source;
            SmallImage = Parent?.SmallImageList?.GetImage(ImageKey)?.Source;
        }

        public void BeginEdit()
        {
            // A true result from the parent cancels the edit. With no parent the comparison is
            // false and editing starts.
            if (Parent?.listObjects_BeforeLabelEdit(this) == true)
                return;

            // Seeds the edit buffer with the current name, so the editor opens showing it.
            TempEditText = Name;
            IsEditing = true;
        }

        public async Task EndEditAsync()
        {
            // Returns at once when no edit is active, so a second call does nothing.
            if (!IsEditing)
                return;

            // The edit is closed before the rename callback is awaited, so the editor also closes
            // when the rename is rejected.
            IsEditing = false;

            // string.Equals is ordinal and case-sensitive, so a change only in letter case still
            // counts as a rename.
            if (TempEditText.Equals(Name))
                return;

            //Await async callback to rename item
            var success = Parent != null && await Parent.listObjects_AfterLabelEditAsync(TempEditText);

            // With no parent, or when the callback reports failure, Name keeps its old value.
            if (!success)
                return;

            Name = TempEditText;
        }

        /// <summary>
        /// Black is the normal text colour. Cut switches it to gray to mark the item as cut.
        /// </summary>
        private Brush _foreground = Brushes.Black;
        public Brush Foreground
        {
            get { return _foreground; }
            set
            {
                _foreground = value;
                OnPropertyChanged();
            }
        }
        public string[] Elements { get; set; }

        /// <summary>
        /// Elements holds the column strings. The factories pass them in the order name, extension,
        /// size, modified date.
        /// </summary>
        public FileBrowserItemWPF(FSItem fsItem, string[] items)
        {
            FSItem = fsItem;
            Elements = items;
        }

        public void Cut()
        {
            Foreground = System.Windows.Media.Brushes.Gray;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        private const int MaximumFileName = 13;
        public static FileBrowserItemWPF CreateItem(FSItem item, bool showExtension, bool IsNameTrimNeeded, FileBrowserListControlWPF parent)
        {
            // A length of -1 and any directory both give an empty size column. For example, a
            // 2048-byte file gives "2048".
            var length = item.Length.ToString().Equals("-1") ? string.Empty : item.IsDirectory ? string.Empty : item.Length.ToString();
            var modifiedDate = item.UpdateDtTm.ToLocalTimeWithMinMaxCheck();
            // Files lose their extension unless showExtension is set. Directories always keep the
            // full name.
            var fileItemName = item.IsDirectory || showExtension ? item.Name : FilePath.GetFileNameWithoutExtension(item.Name);

            // Names longer than 13 characters become their first 10 plus "...", so they stay at
            // 13. For example, "QuarterlyReport" (15) becomes "QuarterlyR...". Names of 11 to 13
            // characters are left whole.
            if (fileItemName.Length > MaximumFileName && IsNameTrimNeeded)
                fileItemName = fileItemName.Substring(0, 10) + "...";

            string extension =  item.IsDirectory ? String.Empty
                : FilePath.GetExtensionWithoutDot(item.Name) == String.Empty ? string.Empty
                : FilePath.GetExtensionWithoutDot(item.Name);
            // Uses a 12-hour clock with AM/PM. In a .NET custom format, "/" and ":" become the
            // current culture's separators.
            var dateModified = item.IsDirectory ? string.Empty : $"{modifiedDate:MM/dd/yyyy} {modifiedDate:hh:mm tt}";

            var fileBrowserItemWpf = new FileBrowserItemWPF(item, new string[] { fileItemName, extension, length, dateModified })
            {
                // Directories get null Size and ModifiedTime. The tooltip keeps the full original
                // name even when the display name was trimmed or the extension hidden.
                Name = fileItemName,
                Extension = extension,
                Size = item.IsDirectory ? null : item.Length,
                ModifiedTime = item.IsDirectory ? null : modifiedDate,
                ToolTipText = item.Name,
                ImageKey = item.IsDirectory ? Localizable.Images.FolderLarge : GetFileImageKey(item.Extension),
                Parent = parent
            };
            return fileBrowserItemWpf;
        }

        /// <summary>
        /// Unlike CreateItem, this does no trimming, no local-time conversion and no blanking for
        /// directories or a -1 length. The size and date columns use plain ToString.
        /// </summary>
        internal static FileBrowserItemWPF CreateCatalogItem(FSItem item, FileBrowserListControlWPF parent)
        {
            var fileItemName = item.Name;
            var fileItemExtension = item.Extension;
            var fileItemLength = item.Length;
            var modifiedDate = item.UpdateDtTm;

            return new FileBrowserItemWPF(item,
                new string[] { fileItemName, FilePath.GetExtensionWithoutDot(fileItemExtension), fileItemLength.ToString(), modifiedDate.ToString() })
            {
                Name = fileItemName,
                Extension = FilePath.GetExtensionWithoutDot(fileItemExtension),
                Size = fileItemLength,
                ModifiedTime = modifiedDate,
                ToolTipText = item.Name,
                ImageKey = item.IsDirectory ? Localizable.Images.FolderLarge : GetFileImageKey(fileItemExtension),
                Parent = parent
            };
        }

        /// <summary>
        /// Accepts a name or an extension, since only what FilePath.GetExtension returns is used. A
        /// missing or blank extension gives the generic icon.
        /// </summary>
        private static string GetFileImageKey(string fileName)
        {
            var extension = FilePath.GetExtension(fileName);
            if (string.IsNullOrWhiteSpace(extension))
                return Localizable.Images.BigFileIcon;

            // Drops the first character, assumed to be the dot, and lowercases the rest so
            // matching ignores case. For example, ".XLSX" becomes "xlsx", which maps to XlsxFile.
            extension = extension.Substring(1).ToLowerInvariant();

            switch (extension)
            {
                case "xls":
                    return Localizable.Images.XlsFile;

                case "xlsx":
                    return Localizable.Images.XlsxFile;

                case "xml":
                    return Localizable.Images.XmlFile;

                case "csv":
                    return Localizable.Images.CsvFile;

                case "json":
                    return Localizable.Images.JsonFile;

                case "txt":
                    return Localizable.Images.TxtFile;

                case "doc":
                    return Localizable.Images.DocFile;

                case "docx":
                    return Localizable.Images.DocxFile;

                case "pdf":
                    return Localizable.Images.PdfFile;

                case "prn":
                    return Localizable.Images.PrnFile;

                case "rtf":
                    return Localizable.Images.RtfFile;

                case "parquet":
                    return Localizable.Images.ParquetFile;
                case "avro":
                    return Localizable.Images.AvroFile;

                case "sf":
                    return Localizable.Images.SubflowFile;

                case "df":
                    return Localizable.Images.DataflowFile;

                // Both "wfs" and "wf" share the workflow icon.
                case "wfs":
                case "wf":
                    return Localizable.Images.WorkflowFile;

                case "rmd":
                    return Localizable.Images.ReportModelFile;

                case "catalog":
                    return Localizable.Images.Catalog;
                case "xsd":
                    return Localizable.Images.XSD50;
                case "edi":
                    return Localizable.Images.EDIRepository50;
                case "tpp":
                    return Localizable.Images.EdiPartner50;
                case "dp":
                    return Localizable.Images.DataPrep50;
                case "cfg":
                    return Localizable.Images.Config;
                case "log":
                    return Localizable.Images.LogFile;
                case "prof":
                    return Localizable.Images.LogFileDataQualityObject;
                case "syn":
                    return Localizable.Images.SynonyumDictionaryFile50;
                case "sql":
                    return Localizable.Images.SQLQuery50;
                case "api":
                    return Localizable.Images.API50;
                case "sact":
                    return Localizable.Images.SharedActionFile;
                case "cprj":
                    return Localizable.Images.ProjectFile;
                case "adm":
                    return Localizable.Images.DataModel50;

                // Any extension not listed falls back to the generic file icon.
                default:
                    return Localizable.Images.BigFileIcon;
            }
        }
    }
}
