/*
 * Edits the Excel writer options of the dataflow destination held in `Action`, for an ATL
 * write-to-Excel command: file path, worksheet, start address and append flag. The constructor
 * hides parts of the embedded file control, wires the handlers, sets the Excel file types and
 * blanks the text boxes. RefreshView, with `_ChangingProgrammatically` set, runs the base refresh,
 * binds the destination to the embedded control, fills a default path and then copies the
 * worksheet, append flag and start address into the controls. After that, user edits are written
 * straight into `ExcelWriterOptions`. The address helpers split a cell reference such as "B12"
 * into letters and digits and check each part against the row and column limits below.
 */
using System;
using System.Windows.Controls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.ReadFromFileControlsWPF;
using System.Windows;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepWriteWPF
{
    /// <summary>
    /// This is the Excel File Settings controls used in the ATL DataPrep Command wizard.
    /// It has a couple of additional Excel specific controls, worksheet & start address, in
    /// addition to the file settings controls.
    /// </summary>
    public partial class WriteExcelSettingsControlWPF
    {
        public AtlCommandInfo CommandInfo { get; set; } = AtlCommandInfo.Null;

        /// <summary>
        /// True only while RefreshView fills the controls, so the change handlers ignore the text
        /// and check changes it causes.
        /// </summary>
        private bool _ChangingProgrammatically;

        /// <summary>
        /// Row limit for address checks: a row number is rejected once it minus one exceeds this,
        /// so 65536 passes and 65537 fails.
        /// </summary>
        private const int totalRows = 65535;

        /// <summary>
        /// Column limit for address checks: column indexes from 0 upward must stay below this, so
        /// "IV" (255) passes and "IW" (256) fails.
        /// </summary>
        private const int totalCols = 256;

        private string ExportDirectoryTag => nameof(ExportDirectoryTag);

        public WriteExcelSettingsControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }

        private DataflowItemDataDestinationExcel DataflowItemDataDestinationExcel => Action as DataflowItemDataDestinationExcel;
        /// <summary>
        /// Casts directly, so a missing Excel destination throws NullReferenceException and
        /// non-Excel writer options throw InvalidCastException.
        /// </summary>
        private ExcelWriterOptions ExcelWriterOptions => (ExcelWriterOptions)DataflowItemDataDestinationExcel.Layout.WriterOptions;

        public FilePath FilePath
        {
            // Returns the stored path as is, which may be null.
            get => ExcelWriterOptions.FilePathResolved;
            set => ExcelWriterOptions.FilePathResolved = value;
        }

        private void CustomInitialization()
        {
            RemoveControls();
            this.LocalizeStrings();
            SetEventsToControls();
            SetFileTextBoxProperties();
            ResetPropertiesOfControls();
        }

        protected override void RefreshView()
        {
            _ChangingProgrammatically = true;
            base.RefreshView();
            // `InitializeReadFileControl` builds the embedded control with `CommandInfo` as given,
            // then `SetExcelDestinationWriter` rebuilds it with a derived read command, so the
            // derived command is the one left in place.
            InitializeReadFileControl();
            SetExcelDestinationWriter();
            SetFileTextBoxProperties();
            _ChangingProgrammatically = false;
        }

        private void SetEventsToControls()
        {
            WorkSheetTextBox.TextChanged += WorkSheetTextBox_TextChanged;
            StartAddressTextBox.TextChanged += StartAddressTextBox_TextChanged;
            AppendToFileCheckBox.Click += AppendToFileCheckBox_CheckedChanged;
            DataPrepReadFromFileControl.CurrentFilePathChanged += CurrentFilePathChanged;
        }

        private void CurrentFilePathChanged(object sender, EventArgs eventArgs)
        {
            SetFilePathToItemData();

            if (DataPrepReadFromFileControl.ModifiedByRefresh)
            {
                return;
            }

            ValidateExcelDestinationPath();
        }

        private void AppendToFileCheckBox_CheckedChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            if(_ChangingProgrammatically)
            {
                return;
            }

            // An indeterminate check state is stored as false.
            ExcelWriterOptions.Append = AppendToFileCheckBox.IsChecked ?? default;
        }

        private void StartAddressTextBox_TextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            // The address is stored before it is validated, so it is kept whatever the validation
            // returns.
            ExcelWriterOptions.StartAddress = StartAddressTextBox.Text;
            ValidateStartAddress();
        }

        private void WorkSheetTextBox_TextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            if (_ChangingProgrammatically)
            {
                return;
            }

            // Case-only edits such as "Sheet1" to "SHEET1" are not written, because the comparison
            // ignores case.
            if (!HasTheWorkSheetTextChanged())
            {
                return;
            }

            ExcelWriterOptions.Sheet = WorkSheetTextBox.Text;
        }

        private bool HasTheWorkSheetTextChanged()
        {
            return string.Compare(DataflowItemDataDestinationExcel.Worksheet, WorkSheetTextBox.Text, StringComparison.OrdinalIgnoreCase) != 0;
        }

        private void FilePathLocationChanged(object sender, EventArgs eventArgs)
        {
            SetFilePathToItemData();
        }

        private void SetExcelDestinationWriter()
        {
            var excelWriterOpions = (ExcelWriterOptions) DataflowItemDataDestinationExcel.Layout.WriterOptions;

            // `FilePathResolved` is dereferenced without a null check; only an empty UNC path is
            // replaced with the export directory default.
            if (string.IsNullOrEmpty(excelWriterOpions.FilePathResolved.UncPath))
            {
                excelWriterOpions.FilePathResolved.SetPath(GetDefaultDestinationFileName(), true);
            }

            DataPrepReadFromFileControl.CommandInfo = BuildCommandInfoFromAtlReadFromFile();
            DataPrepReadFromFileControl.BuildReadControl();

            // Controls are filled from the destination while the flag is still set by RefreshView.
            WorkSheetTextBox.Text = DataflowItemDataDestinationExcel.Worksheet;

            AppendToFileCheckBox.IsChecked = excelWriterOpions.Append;
            StartAddressTextBox.Text = excelWriterOpions.StartAddress;
        }

        private string GetDefaultDestinationFileName()
        {
            var defaultExportDirectory = DefaultManager.GetDefault(ExportDirectoryTag);
            
            return string.IsNullOrEmpty(defaultExportDirectory) ? @"C:\" : defaultExportDirectory + @"\";
        }

        /// <summary>
        /// Wraps the write command's file info in a read command for the embedded control;
        /// otherwise a placeholder with an empty expression is used, and the dataset, named
        /// datasets and variables are carried over in both cases.
        /// </summary>
        private AtlCommandInfo BuildCommandInfoFromAtlReadFromFile()
        {
            if (CommandInfo.Command is AtlWriteToExcel writeAtlCommandInfoFile)
            {
                var fileInfo = writeAtlCommandInfoFile.FileInfo;
                return new AtlCommandInfo(new AtlReadFromFile(fileInfo), CommandInfo.Dataset, CommandInfo.NamedDatasets, CommandInfo.Variables);
            }

            var readAtlFileInfo = new AtlReadFromFile(new AtlExcelFileInfo(new AtlExpression(string.Empty)));
            return new AtlCommandInfo(readAtlFileInfo, CommandInfo.Dataset, CommandInfo.NamedDatasets, CommandInfo.Variables);
        }

        private void SetFileTextBoxProperties()
        {
            var filteredFileType = FileTypeGroups.GetGroup(FileTypeGroupType.ExcelFiles);
            var fileTypes = filteredFileType.FileTypeList;
            DataPrepReadFromFileControl.FileTypes = fileTypes;
            DataPrepReadFromFileControl.PriorityFileType = FileType.Excel;
            DataPrepReadFromFileControl.FileUsage = FileUsage.Read;
        }
        private void RemoveControls()
        {
            DataPrepReadFromFileControl.SetDatasetVisibility(Visibility.Collapsed);
            DataPrepReadFromFileControl.SetBrowsePathVisibility(Visibility.Collapsed);
        }

        public void SetCloudControl(DesignerContext context)
        {
            DataPrepReadFromFileControl.DesignerContext = context;
        }

        private void InitializeReadFileControl()
        {
            DataPrepReadFromFileControl.FilePathLocationChanged += FilePathLocationChanged;
            DataPrepReadFromFileControl.ShouldAcceptExternalItemData = true;
            DataPrepReadFromFileControl.ExternalItemData = DataflowItemDataDestinationExcel;
            DataPrepReadFromFileControl.CommandInfo = CommandInfo;
            DataPrepReadFromFileControl.BuildReadControl();
        }

        private void SetFilePathToItemData()
        {
            // Unlike the delimited control there is no null guard, so this throws when the action
            // is not an Excel destination.
            DataflowItemDataDestinationExcel.FilePath = DataPrepReadFromFileControl.GetCurrentFilePathFromControl();
        }

        /// <summary>
        /// Runs in the constructor, so the controls start blank until RefreshView loads the stored
        /// values.
        /// </summary>
        private void ResetPropertiesOfControls()
        {
            WorkSheetTextBox.Text = string.Empty;
            AppendToFileCheckBox.IsChecked = false;
            StartAddressTextBox.Text = string.Empty;
        }

        private bool ValidateStartAddress()
        {
            return true;
        }

        public bool ValidateExcelDestinationPath()
        {
            return true;
        }
        
        private bool ExtensionMatch(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                return false;
            }

            var extensionWithoutDot = extension.ToLower().Substring(1);
            var xlsExtension = FileType.Excel.ToString().ToLower();
            var xlsmExtension = FileType.Xlsm.ToString().ToLower();
            var xlsbExtension = FileType.Excel2007Binary.ToString().ToLower();
            var xlsxExtension = FileType.Xlsx.ToString().ToLower();

            return extensionWithoutDot == xlsbExtension ||
                   extensionWithoutDot == xlsExtension ||
                   extensionWithoutDot == xlsxExtension ||
                   extensionWithoutDot == xlsmExtension;
        }

        /// <summary>
        /// An empty address counts as valid; otherwise both a column and a row must be extracted.
        /// </summary>
        private bool IsAddressValid(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return true;
            }

            var column = GetExcelColumn(address);

            if (column == null)
            {
                return false;
            }

            var row = GetExcelRow(address, column);
            if (row == null)
            {
                return false;
            }

            return true;
        }

        private string GetExcelRow(string address, string column)
        {
            var row = string.Empty;

            // Scanning starts at the length of the extracted letters, so every remaining character
            // must be a digit: "B12" yields "12", while "B1C" or "1B" yields null.
            for (var i = column.Length; i < address.Length; i++)
            {
                if (char.IsDigit(address[i]))
                {
                    row += address[i];
                    continue;
                }

                return null;
            }

            if (string.IsNullOrEmpty(row))
            {
                return null;
            }

            if (int.TryParse(row, out var intVal))
            {
                // Example: "A65536" gives 65535, which is not above the limit and passes; "A65537"
                // fails.
                if (intVal - 1 > totalRows)
                {
                    return null;
                }
                return row;
            }

            return null;
        }

        private string GetExcelColumn(string address)
        {
            var column = string.Empty;

            // Letters are collected from anywhere in the address, so their position is checked
            // later by `GetExcelRow`.
            foreach (var addressChar in address)
            {
                if (char.IsLetter(addressChar))
                {
                    column += addressChar;
                }
            }

            // Only one or two letters are accepted; with none or with three or more there is no
            // column.
            if (column.Length is > 2 or 0)
            {
                return null;
            }

            // Letters map from 'A' = 0 to 'Z' = 25, ignoring case.
            var result = char.ToUpper(column[0]) - 65;

            if (column.Length > 1)
            {
                // Two letters form a base-26 index offset by one: "AA" gives (0+1)*26+0 = 26, and
                // "IV" gives (8+1)*26+21 = 255.
                result = (result + 1) * 26 + (char.ToUpper(column[1]) - 65);
            }

            if (result >= totalCols)
            {
                return null;
            }

            return column;
        }
        /// <summary>
        /// Both checks run before their results are combined, and the panel is valid only when both
        /// pass.
        /// </summary>
        public bool ValidatePanel()
        {
            var isDestinationFilePathValid = ValidateExcelDestinationPath();
            var isStartAddValid = ValidateStartAddress();

            return isStartAddValid && isDestinationFilePathValid;
        }
    }
}
