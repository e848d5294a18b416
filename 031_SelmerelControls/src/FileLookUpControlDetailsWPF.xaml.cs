/*
 * Edits the file-lookup settings of a dataflow item held in Action as
 * DataflowItemDataFileLookupMap: the file picker, delimiter, encoding, header, worksheet, return
 * column and an input-parameter grid. The constructor sets up the picker and wires the handlers,
 * and each handler copies its widget's value onto the item. Handlers return early while
 * _ModifiedByRefresh is set, so values pushed into widgets during a refresh are not written back.
 * A new file path rebuilds the item's layout when the file exists, and the return-column list is
 * then refilled from that layout's fields. Grid edits are read back after the edit commits and
 * replace the item's InputParameters with the non-blank rows.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    /// <summary>
    /// Gives each input parameter a settable Value property, which the grid's combo box column
    /// binds to by name in AddComboBoxColumn.
    /// </summary>
    public class InputParametersWrapper
    {
        public string Value { get; set; }
    }

    /// <summary>
    /// Control containing details to view and edit lookup properties linked to File
    /// </summary>
    public partial class FileLookUpControlDetailsWPF : BaseDataFlowItemEditorControlWPF
    {
        public FileUsage FileUsage => fileTextBoxWithButtonControl.FileUsage;
        /// <summary>
        /// Returns the UNC form of the picker's current path, not the path object stored on the
        /// item.
        /// </summary>
        public string FilePath => fileTextBoxWithButtonControl.FilePath.UncPath;
        /// <summary>
        /// Grid rows: PopulateInputParameters fills this from the item, FillInputColumns makes it
        /// the ItemsSource, and RefreshInputParameters copies edits back.
        /// </summary>
        public ObservableCollection<InputParametersWrapper> InputParams = new ObservableCollection<InputParametersWrapper>();

        public FileLookUpControlDetailsWPF()
        {
            InitializeComponent();

            fileTextBoxWithButtonControl.FileContext = null;

            fileTextBoxWithButtonControl.FilePathLabelText = "File Path:";
            // A single entry that combines four flags with |, so one filter accepts delimited,
            // fixed-width, Excel and JSON files.
            fileTextBoxWithButtonControl.FileTypes = new[] { FileType.Delimited | FileType.FixedWidthFile | FileType.Excel | FileType.Json };
            fileTextBoxWithButtonControl.FileUsage = FileUsage.Read;
            fileTextBoxWithButtonControl.FilePathChanged += fileTextBoxWithButtonControl_FilePathChanged;
            comboBoxFieldDelimiter.SelectionChanged += comboBoxFieldDelimiter_SelectedIndexChanged;
            comboBoxRecordDelimiter.SelectionChanged += comboBoxRecordDelimiter_SelectedIndexChanged;
            comboBoxEncoding.SelectionChanged += comboBoxEncoding_SelectedIndexChanged;

            selmerelDataGridView1.CellEditEnding += selmerelDataGrid_CellEditEnding;

            comboBoxReturnColumn.SelectionChanged += comboBoxReturnColumn_SelectedIndexChanged;

            // WPF raises separate Checked and Unchecked events, so both go to one handler that
            // reads IsChecked.
            checkBoxHeaderRow.Checked += checkBoxHeaderRow_CheckedChanged;
            checkBoxHeaderRow.Unchecked += checkBoxHeaderRow_CheckedChanged;

            // The sheet list is filled when the drop-down opens, so it is read from whatever file
            // is selected at that moment.
            comboBoxWorksheet.DropDownOpened += comboBoxWorksheet_DropDown;
            comboBoxWorksheet.SelectionChanged += comboBoxWorksheet_SelectedIndexChanged;
        }

        public override DesignerContext DesignerContext
        {
            get
            {
                return base.DesignerContext;
            }
            set
            {
                // Stores the context in the base first, then hands it to the picker; a null value
                // updates the base but keeps the picker's earlier provider.
                base.DesignerContext = value;
                var context = value;
                if (context != null)
                {
                    fileTextBoxWithButtonControl.FileContextProvider = context;
                }
            }
        }

        /// <summary>
        /// Gets the current instance of <see cref="DataflowItemDataFileLookupMap"/>.
        /// </summary>
        private DataflowItemDataFileLookupMap CurrentInstance => Action as DataflowItemDataFileLookupMap;

        #region UI Events

        private void ComboBoxWorksheetOnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // Copies the typed text as is, so a sheet name that is not in the list is still
            // stored.
            CurrentInstance.Sheet = comboBoxWorksheet.Text;
        }

        /// <summary>
        /// Handler function to combo box on field delimiter changed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxFieldDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the write while a refresh is filling the widgets.
            if (_ModifiedByRefresh) return;

            CurrentInstance.FieldDelimiter = comboBoxFieldDelimiter.Delimiter;
        }

        /// <summary>
        /// Handler function to combo box on field delimiter text changed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxFieldDelimiter_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(_ModifiedByRefresh) return;
            // Compares case-insensitively in the current culture and assigns only on a difference,
            // so a delimiter differing only in case from the stored one is left unchanged.
            if(string.Compare(CurrentInstance.FieldDelimiter, comboBoxFieldDelimiter.Delimiter, 
                              StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                CurrentInstance.FieldDelimiter = comboBoxFieldDelimiter.Delimiter;
            }
        }

        /// <summary>
        /// Handle changes to record delimitor
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxRecordDelimiter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // The same case-insensitive check as for the field delimiter, so the item is set only
            // when the delimiter really differs.
            if (string.Compare(CurrentInstance.RecordDelimiter, comboBoxRecordDelimiter.Delimiter,
                               StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                CurrentInstance.RecordDelimiter = comboBoxRecordDelimiter.Delimiter;
            }
        }

        /// <summary>
        /// Handler function to combo box on record delimiter text changed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxRecordDelimiter_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            if (string.Compare(CurrentInstance.RecordDelimiter, comboBoxRecordDelimiter.Delimiter,
                               StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                CurrentInstance.RecordDelimiter = comboBoxRecordDelimiter.Delimiter;
            }
        }

        /// <summary>
        /// Handler function to handle checkbox header row changed events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxHeaderRow_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.FirstRowContainsHeader = (bool) checkBoxHeaderRow.IsChecked;
        }

        /// <summary>
        /// Handler method for checkbox checked/unchecked events. Updates the header row setting.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.FirstRowContainsHeader = (bool) checkBox1.IsChecked;
        }

        /// <summary>
        /// Handler function to combo box on encoding changed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // Encodings are compared by name, ignoring case, before the item is updated.
            if (string.Compare(CurrentInstance.Encoding, comboBoxEncoding.SelectedEncodingName, 
                               StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                CurrentInstance.Encoding = comboBoxEncoding.SelectedEncodingName;
            }
        }

        /// <summary>
        /// Handler function to file path text box with button control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void fileTextBoxWithButtonControl_FilePathChanged(object sender, EventArgs e)
        {
            // An async void handler's exceptions cannot reach a caller, so they are caught here
            // and shown in an error box.
            try
            {
                if (_ModifiedByRefresh) return;

                // The path is stored before the existence check, so a path to a missing file is
                // still kept on the item.
                CurrentInstance.FilePath = fileTextBoxWithButtonControl.FilePath;

                // Only load layout if the file exists
                if (await Selmerel.Core.FilePath.FileExistsAsync(CurrentInstance.FilePath.UncPath, null))
                  BuildLayout(DesignerContext);

                // Runs whether or not the layout was rebuilt, using whatever Layout the item holds
                // at this point.
                FillCacheKeyColumList();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Handler function to handle events on selected worksheet change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxWorksheet_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // Items are the sheet names added by comboBoxWorksheet_DropDown, so the selection is
            // cast back to string.
            CurrentInstance.Sheet = (string)comboBoxWorksheet.SelectedItem;

            // Build layout only for selected sheet
            BuildLayout(DesignerContext);
        }

        /// <summary>
        /// Handler function to handle events on combobox worksheet drop down openeing. 
        /// Populates the combobox with the sheet names.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxWorksheet_DropDown(object sender, EventArgs e)
        {
            // With no path the list is not refreshed and keeps any earlier items.
            if (string.IsNullOrEmpty(fileTextBoxWithButtonControl.FilePath.UncPath)) return;

            try
            {
                var worksheets = ExcelLayout.EnumerateSheets(fileTextBoxWithButtonControl.FilePath.UncPath, DesignerContext?.DocumentContext);
                // Cleared before adding, so opening the drop-down again does not duplicate names.
                comboBoxWorksheet.Items.Clear();
                foreach (var sheet in worksheets.ToArray())
                {
                    comboBoxWorksheet.Items.Add(sheet);
                }
            } catch (TransferException ex)
            {
                // Only TransferException is caught and shown as a message; any other exception
                // passes on to the caller.
                InfoBoxWPF.Show(ex.Message);
            }
        }
        #endregion UI Events

        #region Helper Methods

        /// <summary>
        /// Handles the visibility of the label stating the output column details 
        /// according to the isDetached flag value.
        /// </summary>
        private void HandleDetachedLookupOutputColumn()
        {
            // Collapsed removes the group from the layout entirely, rather than leaving empty
            // space as Hidden would.
            groupBoxDetached.Visibility = this.CurrentInstance.IsDetached
                ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Gets the file path from the file path text box with button control and builds 
        /// the layout for this mapping based on transformation setting and file type.
        /// </summary>
        private void BuildLayout(DesignerContext context)
        {
            try
            {
                // Skips the build when there is no path object or its UNC path is null or empty.
                if (CurrentInstance.FilePath != null && !string.IsNullOrEmpty(CurrentInstance.FilePath.UncPath))
                {
                   // The item builds its own layout in Deserialization mode; any failure is shown
                   // in an error box instead of propagating.
                   CurrentInstance.BuildLayout(context, LayoutBuildingModes.Deserialization);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        #endregion Helper Methods

        private void comboBoxReturnColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The null-conditional means clearing the selection stores null as the return column.
            CurrentInstance.ReturnColumnName = comboBoxReturnColumn.SelectedItem?.ToString();
        }

        #region DataGrid

        /// <summary>
        /// Order matters: columns are cleared, the field-name column is added, then the rows are
        /// refilled; the ItemsSource is set separately by FillInputColumns.
        /// </summary>
        private void BuildGrid()
        {
            ResetGrid();
            AddComboBoxColumn();
            PopulateInputParameters();
        }

        private void ResetGrid()
        {
            selmerelDataGridView1.Columns.Clear();
        }

        private void AddComboBoxColumn()
        {
            // The layout's field names become the choices in each cell, so Layout must be set
            // before the grid is built.
            List<string> fieldNames = CurrentInstance.Layout.Fields.GetNames();

            var column = selmerelDataGridView1.AddComboBoxColumn("Input Value", fieldNames, nameof(InputParametersWrapper.Value));
            // Star width makes the single column take all the grid's width.
            column.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        }

        private void PopulateInputParameters()
        {
            // Clears and refills the same collection instance, so a grid already bound to it shows
            // the new rows.
            InputParams.Clear();
            foreach (var inputParam in CurrentInstance.InputParameters)
            {
                InputParams.Add(new InputParametersWrapper() { Value = inputParam });
            }
        }

        private void FillInputColumns()
        {
            selmerelDataGridView1.ItemsSource = InputParams;
        }
        #endregion

        #region Event Handlers
        private void selmerelDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // CellEditEnding fires before the edited value is committed to the row, so the
            // read-back is queued on the dispatcher to run after the commit.
            Dispatcher.BeginInvoke(new Action(RefreshInputParameters));
        }

        private void RefreshInputParameters()
        {
            if (_ModifiedByRefresh)
                return;

            // The list is rebuilt from scratch on every edit. For example, rows "A", blank, "B"
            // give ["A", "B"].
            this.CurrentInstance.InputParameters.Clear();

            foreach (var row in selmerelDataGridView1.Items)
            {
                // Rows that are not wrappers, such as a new-row placeholder, give null and are
                // skipped.
                var mapping = row as InputParametersWrapper;
                var inputValue = mapping?.Value;

                if (!string.IsNullOrWhiteSpace(inputValue))
                {
                    this.CurrentInstance.InputParameters.Add(inputValue);
                   
                }
            }
        }

        #endregion
        private void FillCacheKeyColumList()
        {
            // Without a layout the list is left as it is.
            if (CurrentInstance.Layout == null)
                return;

            // Cleared first so the list shows only the current layout's fields.
            comboBoxReturnColumn.Items.Clear();
            
            foreach (BaseField field in CurrentInstance.Layout.Fields)
            {
                comboBoxReturnColumn.Items.Add(field.Name);
            }
        }

        /// <summary>
        /// Localize Strings
        /// </summary>
        protected override void LocalizeStrings()
        {
            // The base localizes first; these lines then overwrite the texts this control owns.
            base.LocalizeStrings();
            fileTextBoxWithButtonControl.Description = Localizable.Controls.FileLookpupControlDetails_fileTextBoxWithButtonControl_Description;
            fileTextBoxWithButtonControl.DirectoryDefaultTag = Localizable.Controls.FileLookpupControlDetails_fileTextBoxWithButtonControl_DirectoryDefaultTag;
            fileTextBoxWithButtonControl.FilePathLabelText = Localizable.Controls.FileLookpupControlDetails_fileTextBoxWithButtonControl_FilePathLabelText;
            groupBoxDelimitedOptions.Header = Localizable.Controls.FileLookpupControlDetails_groupBoxDelimitedOptions_Text;
            label5.Content = Localizable.Controls.FileLookpupControlDetails_label5_Text;
            checkBoxHeaderRow.Content = Localizable.Controls.FileLookpupControlDetails_checkBoxHeaderRow_Text;
            // DisplayMemberPath is a property path on the encoding items, taken from the resource
            // rather than shown as text.
            comboBoxEncoding.DisplayMemberPath = Localizable.Controls.FileLookpupControlDetails_comboBoxEncoding_DisplayMember;
            label3.Content = Localizable.Controls.FileLookpupControlDetails_label3_Text;
            label2.Content = Localizable.Controls.FileLookpupControlDetails_label2_Text;
            label1.Content = Localizable.Controls.FileLookpupControlDetails_label1_Text;
            groupBoxExcelOptions.Header = Localizable.Controls.FileLookpupControlDetails_groupBoxExcelOptions_Text;
            checkBox1.Content = Localizable.Controls.FileLookpupControlDetails_checkBox1_Text;
            labelSheet.Content = Localizable.Controls.FileLookpupControlDetails_labelSheet_Text;
            groupBoxDetached.Header = Localizable.Controls.FileLookpupControlDetails_groupBoxDetached_Text;
            label10.Content = Localizable.Controls.FileLookpupControlDetails_label10_Text;
        }

        /// <summary>
        /// Writes the header flag from checkBox1, the same FirstRowContainsHeader property that
        /// checkBoxHeaderRow sets.
        /// </summary>
        private void checkBox1_CheckedChanged_1(object sender, System.Windows.RoutedEventArgs e)
        {
            if ((bool)!checkBox1.IsChecked)
            {
                CurrentInstance.FirstRowContainsHeader = false;
            }
            else
            {
                CurrentInstance.FirstRowContainsHeader = true;
            }
        }
    }
}
