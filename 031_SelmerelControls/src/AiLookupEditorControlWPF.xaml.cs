/*
 * Edits the lookup settings of a DataflowItemDataAiMatch: the lookup file path, the Excel
 * worksheet or the delimited field delimiter, record delimiter and encoding, the header flag, and
 * which field of the file to match on. RefreshView copies the item's values into the controls
 * while _ModifiedByRefresh is set, so the change handlers ignore the events those writes raise.
 * Outside a refresh, each handler writes one value back to the item, flags the results grid for
 * refresh and rebuilds the field list. That list comes from source-file item data built from the
 * current item, whose layout field names are listed. A new path first resets the options and, for
 * Excel, fills the worksheets before the fields.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.BaseControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// UserControl used to provide Lookup option to DataflowItemDataAiMatch
    /// </summary>
    public partial class AiLookupEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        #region Fields

        /// <summary>
        /// Defaults that ClearControls writes back when a new file is chosen: a comma between
        /// fields and CR LF between records.
        /// </summary>
        private const string _FieldDelimiterDefault = ",";
        private const string _RecordDelimiterDefault = "\r\n";
        /// <summary>
        /// Path that was last loaded or shown by RefreshView. The lost-focus handler compares
        /// against it, so tabbing out of an unchanged box does not reload the file or reset the
        /// options.
        /// </summary>
        private string _handledFilePath;

        #endregion

        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public AiLookupEditorControlWPF()
        {
            // Must run before the lines below, because the named controls only exist once the XAML
            // has been loaded.
            InitializeComponent();

            filePathTextBox.AllowFileEdit = true;
            filePathTextBox.AllowSkinning = true;
            filePathTextBox.ApplyControlFormatting = false;
            filePathTextBox.CatalogContextRequired = false;
            filePathTextBox.Description = "File Location For The Lookup ";
            filePathTextBox.FileContextProvider = null;
            filePathTextBox.DirectoryDefaultTag = "GeneralDirectory";
            filePathTextBox.FilePathLabelText = "File Path:";
            // Only delimited files are offered at first; ShowDelimitedOptions and ShowExcelOptions
            // widen this to Excel and delimited once a refresh has run.
            filePathTextBox.FileTypes = new[] { FileType.Delimited };
            filePathTextBox.FileUsage = FileUsage.Read;
            filePathTextBox.IsDirectory = false;
            filePathTextBox.Name = "filePathTextBox";
            filePathTextBox.OverrideLocalRestriction = false;
            filePathTextBox.PriorityFileType = FileType.Undefined;
            filePathTextBox.SuspendFocusBasedNotification = false;
            filePathTextBox.TabIndex = 0;

            comboBoxFileField.SelectionChanged += ComboBoxFileField_SelectedIndexChanged;
            // The path is acted on when the box loses focus rather than on every keystroke, so a
            // half-typed path is never loaded.
            filePathTextBox.LostFocus += FileTextBoxWithButtonControl1_FilePathChanged;
            comboBoxWorksheet.DropDownOpened += ComboBoxWorksheet_DropDown;
            comboBoxWorksheet.SelectionChanged += ComboBoxWorksheet_SelectedIndexChanged;
            comboBoxFieldDelimiter.SelectionChanged += ComboBoxFieldDelimiter_SelectedIndexChanged;
            comboBoxFieldDelimiter.TextChanged += ComboBoxFieldDelimiter_TextChanged;
            

            comboBoxRecordDelimiter.SelectionChanged += ComboBoxRecordDelimiter_SelectedIndexChanged;
            comboBoxRecordDelimiter.TextChanged += ComboBoxRecordDelimiter_TextChanged;
            comboBoxEncoding.SelectionChanged += ComboBoxEncoding_SelectedIndexChanged;
            // Checked and Unchecked share one handler, which reads IsChecked itself, so both
            // directions take the same path.
            checkBoxRowContainsHeader.Checked += CheckBoxRowContainsHeader_CheckedChanged;
            checkBoxRowContainsHeader.Unchecked += CheckBoxRowContainsHeader_CheckedChanged;
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Raised when Use heading is toggled.
        /// </summary>
        private void CheckBoxRowContainsHeader_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Unlike the delimiter and encoding handlers, this one does not compare with the
            // stored value first; it always writes the flag and rebuilds the field list, since the
            // header flag decides whether field names come from the first row.
            CurrentInstance.FirstRowContainsHeader = checkBoxRowContainsHeader.IsChecked.Value;
            RefreshFileFieldCombo();
        }

        /// <summary>
        /// Raised when delimited encoding changes.
        /// </summary>
        private void ComboBoxEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The comparison ignores case, so re-selecting the stored encoding under a different
            // casing changes nothing and triggers no rebuild.
            if (string.Compare(CurrentInstance.Encoding, comboBoxEncoding.SelectedEncodingName, true) == 0) return;

            CurrentInstance.Encoding = comboBoxEncoding.SelectedEncodingName;
            CurrentInstance.IsResultsGridAllowedToRefresh = true;
            RefreshFileFieldCombo();
        }

        /// <summary>
        /// Raised when record delimiter value is modified.
        /// </summary>
        private void ComboBoxRecordDelimiter_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Both the text and the selection events of this combo run the same guarded update;
            // the case-insensitive compare keeps the second of the two events from rebuilding the
            // list again.
            if (string.Compare(CurrentInstance.RecordDelimiter, comboBoxRecordDelimiter.Delimiter, true) == 0) return;

            CurrentInstance.RecordDelimiter = comboBoxRecordDelimiter.Delimiter;
            CurrentInstance.IsResultsGridAllowedToRefresh = true;
            RefreshFileFieldCombo();
        }

        /// <summary>
        /// Raised when record delimiter selection changed.
        /// </summary>
        private void ComboBoxRecordDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (string.Compare(CurrentInstance.RecordDelimiter, comboBoxRecordDelimiter.Delimiter, true) == 0) return;

            CurrentInstance.RecordDelimiter = comboBoxRecordDelimiter.Delimiter;
            CurrentInstance.IsResultsGridAllowedToRefresh = true;
            RefreshFileFieldCombo();
        }

        /// <summary>
        /// Raised when field delimiter text modified
        /// </summary>
        private void ComboBoxFieldDelimiter_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (string.Compare(CurrentInstance.FieldDelimiter, comboBoxFieldDelimiter.Delimiter, true) == 0) return;

            CurrentInstance.FieldDelimiter = comboBoxFieldDelimiter.Delimiter;
            CurrentInstance.IsResultsGridAllowedToRefresh = true;
            RefreshFileFieldCombo();
        }

        /// <summary>
        /// Raised when field delimiter combobox changes.
        /// </summary>
        private void ComboBoxFieldDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This handler skips the equality check, so every selection change rewrites the
            // delimiter, flags the grid and rebuilds the fields, even when the value is the same.
            if (_ModifiedByRefresh) return;

            CurrentInstance.FieldDelimiter = comboBoxFieldDelimiter.Delimiter;
            CurrentInstance.IsResultsGridAllowedToRefresh = true;
            RefreshFileFieldCombo();
        }

        /// <summary>
        /// Raised when filepath text changes
        /// </summary>
        private void FileTextBoxWithButtonControl1_FilePathChanged(object sender, EventArgs e)
        {
            try
            {
                if (_ModifiedByRefresh) return;
                // The box edits the item's LookupFile in place, so the path last handled is kept
                // apart; leaving the box with that path unchanged does nothing.
                if (string.Equals(_handledFilePath, filePathTextBox.FilePath.UncPath, StringComparison.OrdinalIgnoreCase)) return;
                _handledFilePath = filePathTextBox.FilePath.UncPath;

                // The item takes the new path before the blank check, so an emptied box still
                // clears the stored lookup file; IsFilePathEmpty then shows the error and stops
                // here.
                CurrentInstance.LookupFile = filePathTextBox.FilePath;
                if (IsFilePathEmpty()) return;

                // Resets delimiters, encoding, worksheet, sheet and field index, so options that
                // belonged to the previous file are not applied to the new one.
                ClearControls();
                if (CurrentInstance.LookupFileType == LookupFileType.Excel)
                {
                    // Runs before the field list is built, so CurrentInstance.Sheet is already set
                    // when the item is handed to the layout builder.
                    PopulateSheet();
                }

                PopulateFileFieldCombo();
                CurrentInstance.IsResultsGridAllowedToRefresh = true;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Populates the field combo when row contains header or any delimiter like record delimiter, field delimiter is changed. 
        /// </summary>
        private void RefreshFileFieldCombo()
        {
            // Checks the box's path rather than the item's; PopulateFileFieldCombo then checks the
            // item's path again and returns false when that is blank.
            if (!string.IsNullOrWhiteSpace(filePathTextBox.FilePath.UncPath))
                PopulateFileFieldCombo();
        }

        /// <summary>
        /// Clears all the add on option controls.
        /// </summary>
        private void ClearControls()
        {
            // Index 0 is the first field, matching the selection PopulateFileFieldCombo makes
            // after it lists the fields.
            CurrentInstance.LookupElementIndex = 0;
            comboBoxFieldDelimiter.Delimiter = _FieldDelimiterDefault;
            comboBoxRecordDelimiter.Delimiter = _RecordDelimiterDefault;
            comboBoxEncoding.SelectedEncodingName = null;
            comboBoxWorksheet.Items.Clear();
            comboBoxFileField.Items.Clear();
            CurrentInstance.Sheet = null;
        }

        /// <summary>
        /// Validates the filepath
        /// </summary>
        private bool IsFilePathEmpty()
        {
            // Shows the message box as a side effect, so a caller that gets true needs no error
            // handling of its own.
            if (string.IsNullOrWhiteSpace(CurrentInstance.LookupFile.UncPath))
            {
                InfoBoxWPF.ShowError(Localizable.Messages.LookupFilePathMustBeSpecified.Text);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called when filefield selection changed.
        /// </summary>
        private void ComboBoxFileField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // Outside a refresh, clearing and refilling this combo in PopulateFileFieldCombo also
            // reaches this handler, so after a rebuild the stored index follows the combo's
            // selection.
            if (CurrentInstance.LookupElementIndex == comboBoxFileField.SelectedIndex) return;

            CurrentInstance.LookupElementIndex = comboBoxFileField.SelectedIndex;
            CurrentInstance.IsResultsGridAllowedToRefresh = true;
        }

        /// <summary>
        /// Called when worksheet selection changed in file worksheet combo.
        /// </summary>
        private void ComboBoxWorksheet_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the items or losing the selection raises this event with no item selected;
            // that case is ignored, so the stored sheet is not overwritten with nothing.
            if (_ModifiedByRefresh || comboBoxWorksheet.SelectedItem == null) return;
            CurrentInstance.Sheet = comboBoxWorksheet.SelectedItem.ToString();
            CurrentInstance.IsResultsGridAllowedToRefresh = true;
            RefreshFileFieldCombo();
        }

        #endregion

        #region Overrides

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                // A null context is skipped, so the file box keeps whatever provider it already
                // has.
                if (value is null) return;

                filePathTextBox.FileContextProvider = value;
            }
        }

        protected override void RefreshView()
        {
            try
            {
                base.RefreshView();
                // The early return happens before the flag is set; the finally block still clears
                // it, which leaves it false as it was.
                if (CurrentInstance is null) return;

                // Every write to a control from here on raises its change event; while this is
                // true, those handlers return at once instead of writing the values back and
                // rebuilding the list.
                _ModifiedByRefresh = true;

                // RefreshLookupOptions asks for a reset: the controls are cleared and the path is
                // blanked, and that blank path is then written from the item into the box below.
                if(CurrentInstance.RefreshLookupOptions)
                    RefreshLookOptions();

                filePathTextBox.FilePath = CurrentInstance.LookupFile;
                // Kept in step with the box, so leaving it untouched after a refresh is not
                // treated as a new path.
                _handledFilePath = CurrentInstance.LookupFile?.UncPath;
                checkBoxRowContainsHeader.IsChecked = CurrentInstance.FirstRowContainsHeader;
                PopulateLookUpOptionsControls();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                _ModifiedByRefresh = false;
            }
        }

        private void PopulateLookUpOptionsControls()
        {
            // The branch follows the item's LookupFileType, not the extension of the path;
            // PopulateDelimitedControl catches an Excel path given under the delimited type.
            if (CurrentInstance.LookupFileType == LookupFileType.Excel)
            {
                ShowExcelOptions();
                PopulateExcelControl();
                return;
            }

            ShowDelimitedOptions();
            PopulateDelimitedControl();
        }

        private void RefreshLookOptions()
        {
            ClearControls();
            filePathTextBox.FilePath = new FilePath();
            // Cleared once handled, so the reset happens only on the refresh that follows the
            // request.
            CurrentInstance.RefreshLookupOptions = false;
        }

        /// <summary>
        /// Populates the controls of DelimitedTextFile option.
        /// </summary>
        private void PopulateDelimitedControl()
        {
            // A blank path passes, but an Excel path under the delimited type throws;
            // RefreshView's catch shows the message and clears the refresh flag.
            if (!string.IsNullOrWhiteSpace(CurrentInstance.LookupFile.UncPath) &&
                FilePath.GetFileType(CurrentInstance.LookupFile.UncPath).IsExcelFile())
                throw new Exception(Localizable.Messages.IsNotValidDelimitedFile.Text);

            PopulateDelimitedOptions();
            // When the list could not be built (blank path or an error already shown), the saved
            // field index is not applied.
            if (!PopulateFileFieldCombo()) return;
            // PopulateFileFieldCombo selected index 0; this restores the item's saved field index
            // instead, which is why it runs after the list is built.
            comboBoxFileField.SelectedIndex = CurrentInstance.LookupElementIndex;
        }

        /// <summary>
        /// Populates delimited specific properties in the delimited options control.
        /// </summary>
        private void PopulateDelimitedOptions()
        {
            comboBoxRecordDelimiter.Delimiter = CurrentInstance.RecordDelimiter;
            comboBoxFieldDelimiter.Delimiter = CurrentInstance.FieldDelimiter;
            comboBoxEncoding.SelectedEncodingName = CurrentInstance.Encoding;
        }

        /// <summary>
        /// Shows Delimited file options.
        /// </summary>
        private void ShowDelimitedOptions()
        {
            selmerelGroupBoxLookupFileOptions.Header = Selmerel.Localization.Localizable.Strings.Options1;

            fieldPanel.Visibility = System.Windows.Visibility.Visible;
            recordPanel.Visibility = System.Windows.Visibility.Visible;
            encodingPanel.Visibility = System.Windows.Visibility.Visible;

            // Both show methods set the same two file types; they differ only in which option
            // panels are visible.
            filePathTextBox.FileTypes = new[] { FileType.Excel, FileType.Delimited };
        }

        /// <summary>
        /// Shows Excel file options: the delimiter and encoding panels do not apply to a sheet.
        /// </summary>
        private void ShowExcelOptions()
        {
            selmerelGroupBoxLookupFileOptions.Header = Selmerel.Localization.Localizable.Strings.Options1;

            fieldPanel.Visibility = System.Windows.Visibility.Collapsed;
            recordPanel.Visibility = System.Windows.Visibility.Collapsed;
            encodingPanel.Visibility = System.Windows.Visibility.Collapsed;

            filePathTextBox.FileTypes = new[] { FileType.Excel, FileType.Delimited };
        }

        /// <summary>
        /// Populates controls of Excel file option.
        /// </summary>
        private void PopulateExcelControl()
        {
            // Here the fields are listed and the saved index is restored before the worksheets are
            // filled, and the worksheets are skipped when the field list fails.
            if (!PopulateFileFieldCombo()) return;
            comboBoxFileField.SelectedIndex = CurrentInstance.LookupElementIndex;

            PopulateSheet();
        }

        private void PopulateSheet()
        {
            try
            {
                // A blank path shows the error dialog and leaves the worksheet list as it was, so
                // the line below has no selected item to read.
                if (!IsFilePathEmpty())
                    FillExcelSheets();

                //Sets the selected index if sheet is given in lookup item else sets first index.
                if (!string.IsNullOrWhiteSpace(CurrentInstance.Sheet) &&
                    comboBoxWorksheet.Items.Contains(CurrentInstance.Sheet))
                    comboBoxWorksheet.SelectedItem = CurrentInstance.Sheet;

                // Runs after FillExcelSheets has set index 0 when nothing was selected, so the
                // stored sheet falls back to the current worksheet when the saved one is absent. It
                // throws when the worksheet list is empty or the path was blank, and the catch
                // below reports that as an error.
                CurrentInstance.Sheet = comboBoxWorksheet.SelectedItem.ToString();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Populates the fileField combobox on PopulateControls
        /// </summary>
        private bool PopulateFileFieldCombo()
        {
            try
            {
                // Returns false without clearing the combo, so an earlier list stays visible when
                // the path is blank.
                if (string.IsNullOrWhiteSpace(CurrentInstance.LookupFile.UncPath))
                    return false;

                comboBoxFileField.Items.Clear();

                // The delimited builder is called with this item, so its record and field
                // delimiters, encoding and header flag are what is read when the layout is built.
                DataflowItemDataSourceFile itemData = CurrentInstance.LookupFileType switch
                {
                    LookupFileType.Excel => DataflowItemDataAiMatch.BuildExcelLookupItemData(CurrentInstance, null),
                    LookupFileType.Delimited => DataflowItemDataAiMatch.BuildDelimitedLookupItemData(CurrentInstance, null),
                    _ => throw new NotSupportedException(Localizable.Messages.UnsupportedLookupFileType.Text)
                };

                foreach (var field in itemData.Layout.Fields.ToArray().Select(field => field.Name).ToArray())
                {
                    comboBoxFileField.Items.Add(field);
                }

                // An empty layout leaves nothing selected but still returns true, so callers then
                // apply the saved index to an empty combo.
                if (itemData.Layout.Fields.Count > 0)
                    comboBoxFileField.SelectedIndex = 0;


                return true;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                // Errors from reading the file are shown here and reported as false, so the
                // callers stop before restoring a field index or filling sheets.
                return false;
            }
        }

        /// <summary>
        /// Null when Action is any other type; RefreshView returns early in that case, while the
        /// event handlers use the value directly.
        /// </summary>
        private DataflowItemDataAiMatch CurrentInstance => Action as DataflowItemDataAiMatch;

        private void ComboBoxWorksheet_DropDown(object sender, EventArgs e)
        {
            try
            {
                // The sheets are read again from the file each time the list opens, so worksheets
                // added to the workbook since the last read appear.
                FillExcelSheets();
            }
            catch (TransferException ex)
            {
                // Only TransferException is caught and shown here; any other exception from
                // reading the workbook leaves this handler.
                InfoBoxWPF.Show(ex.Message);
            }
        }

        private void FillExcelSheets()
        {
            // Uses the path in the box, not the item's, together with the designer's document
            // context when one is set.
            foreach (var sheet in ExcelLayout.EnumerateSheets(filePathTextBox.FilePath.UncPath, DesignerContext?.DocumentContext).ToArray())
            {
                // Sheets already listed are not added again, so repeated openings do not duplicate
                // entries; entries are never removed here.
                if (!comboBoxWorksheet.Items.Contains(sheet))
                    comboBoxWorksheet.Items.Add(sheet);
            }

            // The first sheet is selected only when nothing is selected, so a choice the user
            // made before opening the drop-down is kept.
            if (comboBoxWorksheet.SelectedIndex < 0)
                comboBoxWorksheet.SelectedIndex = 0;
        }

        protected override void LocalizeStrings()
        {
            selmerelLabelLookupField.Content = Selmerel.Localization.Localizable.Strings.LookupField;
            selmerelGroupBoxLookupFile.Header = Selmerel.Localization.Localizable.Strings.SelectTheFieldToPerformAIMatch;
            selmerelLabelWorksheet.Content = Selmerel.Localization.Localizable.Strings.Worksheet;
            // Replaces the English description set in the constructor with the localized one.
            filePathTextBox.Description = Selmerel.Localization.Localizable.Strings.FileLocationForTheLookup;

            // The base call comes after this control's own labels are set.
            base.LocalizeStrings();
        }

        #endregion
    }
}
