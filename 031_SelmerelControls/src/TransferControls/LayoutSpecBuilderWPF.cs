/*
 * Shows a dialog for editing a LayoutSpecInfo, which describes how to read field definitions from
 * an Excel or CSV file. The user picks a file and loads it, then chooses the worksheet, the start
 * row and the column indexes for field name, start position or field length, data type and
 * comment. A read-only preview grid shows the sheet and highlights whichever column an index box
 * points to. A second grid maps the type strings found in the file to data types. The shared state
 * is LayoutSpecInfo, the loaded workbook wrapper _File, and the _ModifiedByRefresh flag, which
 * stops change handlers from writing back while RefreshView fills the controls; the Loaded handler
 * loads date formats before the first refresh, and OK closes only after Verify passes.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using GemBox.Spreadsheet;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Selmerel.Controls.TransferControls
{
    public partial class LayoutSpecBuilderWPF : OKCancelDialogFormWPF
    {
        /// <summary>
        /// Handlers are wired before BuildGrid runs. BuildGrid can run this early because the
        /// _LayoutSpecInfo field initializer has already created a spec, so DataTypeMaps exists
        /// before any caller assigns one. The file box is set up to read one Excel or CSV file, and
        /// its FileContextProvider stays null until DesignerContext is assigned.
        /// </summary>
        public LayoutSpecBuilderWPF()
        {
            InitializeComponent();
            AddDelegates();
            BuildGrid();
            fileTextBoxWithButtonXsd.FileContextProvider = null;
            fileTextBoxWithButtonXsd.DirectoryDefaultTag = "GeneralDirectory";
            fileTextBoxWithButtonXsd.FileContext = null;
            fileTextBoxWithButtonXsd.FilePathLabelText = "File Path:";
            fileTextBoxWithButtonXsd.FileTypes = new[]{FileType.Excel, FileType.Csv};
            fileTextBoxWithButtonXsd.FileUsage = FileUsage.Read;
            fileTextBoxWithButtonXsd.IsDirectory = false;
            fileTextBoxWithButtonXsd.SuspendFocusBasedNotification = false;
            Unloaded += LayoutSpecBuilderWPF_Unloaded;
        }

        /// <summary>
        /// Removes the ValueChanged, Click, SelectionChanged, TextChanged, FilePathChanged and
        /// GotFocus subscriptions listed here that AddDelegates made, so those controls stop
        /// calling back into this instance once the dialog is unloaded.
        /// </summary>
        private void LayoutSpecBuilderWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            numericUpDownStartAtRow.ValueChanged -= numericUpDownStartAtRow_ValueChanged;
            numericUpDownCommentIndex.ValueChanged -= numericUpDownCommentIndex_ValueChanged;
            numericUpDownFieldLength.ValueChanged -= numericUpDownFieldLength_ValueChanged;
            radioButtonFieldLength.Click -= radioButtonFieldLength_CheckedChanged;
            radioButtonUseStartPositionToDetermineLength.Click -= RadioButtonUseStartPositionToDetermineLength_Click;
            numericUpDownStartPositionIndex.ValueChanged -= numericUpDownStartPositionIndex_ValueChanged;
            numericUpDownDataTypeIndex.ValueChanged -= numericUpDownDataTypeIndex_ValueChanged;
            numericUpDownFieldNameIndex.ValueChanged -= numericUpDownFieldNameIndex_ValueChanged;
            comboBoxSheet.SelectionChanged -= comboBoxSheet_SelectedIndexChanged;
            buttonLoadFile.Click -= buttonLoadFile_Click;
            textBoxLastFieldLength.TextChanged -= textBoxLastFieldLength_TextChanged;
            fileTextBoxWithButtonXsd.FilePathChanged -= fileTextBoxWithButtonXsd_FilePathChanged;

            numericUpDownFieldLength.GotFocus -= numericUpDownFieldLength_GotFocus;
            numericUpDownFieldNameIndex.GotFocus -= numericUpDownFieldNameIndex_GotFocus;
            numericUpDownStartPositionIndex.GotFocus -= numericUpDownStartPositionIndex_GotFocus;
            numericUpDownDataTypeIndex.GotFocus -= numericUpDownDataTypeIndex_GotFocus;
            numericUpDownCommentIndex.GotFocus -= numericUpDownCommentIndex_GotFocus;
        }

        /// <summary>
        /// Rows bound to the data type map grid. BuildGrid replaces this with a new collection
        /// holding the same DataTypeMap instances as LayoutSpecInfo.DataTypeMaps, and
        /// PopulateDataTypeMaps adds each new map to both lists.
        /// </summary>
        public ObservableCollection<DataTypeMap> DataGridDataSource { get; set; }
        /// <summary>
        /// Display names for the map grid's data type combo column; each BuildGrid call creates a
        /// new collection and PopulateDataTypeComboInMapGrid fills it.
        /// </summary>
        public ObservableCollection<string> DataGridComboBoxSource { get; set; }
        
        private DesignerContext _DesigerContext;
        /// <summary>
        /// Besides storing the context, a non-null value becomes the file box's
        /// FileContextProvider, while null only clears the stored field. ReadFile passes its
        /// DocumentContext when it opens the file stream.
        /// </summary>
        public DesignerContext DesignerContext
        {
            get
            {
                return _DesigerContext;
            }

            set
            {
                _DesigerContext = value;
                if(value != null)
                {
                    fileTextBoxWithButtonXsd.FileContextProvider = value;
                    
                }

            }
        }

        private LayoutSpecInfo _LayoutSpecInfo = new LayoutSpecInfo();
        /// <summary>
        /// Assigning a spec pushes its values into the controls at once through RefreshView; a null
        /// spec is stored, but RefreshView then returns without touching the controls.
        /// </summary>
        public LayoutSpecInfo LayoutSpecInfo
        {
            get { return _LayoutSpecInfo; }
            set
            {
                _LayoutSpecInfo = value;
                RefreshView();
            }
        }

        private bool _ShowStartPositionIndexField;
        /// <summary>
        /// Copies the flag into the current spec's SupportsStartPositionColumn, and RefreshView
        /// reads it to show or collapse groupBox1. A spec assigned later does not get the flag
        /// copied in, so set this after LayoutSpecInfo when both are set.
        /// </summary>
        public bool ShowStartPositionIndexField
        {
            get
            {
                return _ShowStartPositionIndexField;
            }
            set
            {
                _ShowStartPositionIndexField = value;
                if (LayoutSpecInfo != null)
                {
                    LayoutSpecInfo.SupportsStartPositionColumn = value;
                }
            }
        }

        #region private members

        /// <summary>
        /// Workbook wrapper built by ReadFile. It stays null until a file has been read, and while
        /// it is null the preview, sheet list and map regeneration do nothing and RefreshView
        /// disables the file-dependent controls.
        /// </summary>
        private SelmerelExcelFile _File;

        /// <summary>
        /// True while RefreshView, or the text reset in textBoxLastFieldLength_TextChanged, writes
        /// model values into controls. Each change handler returns early while it is set, so these
        /// writes are not stored back into LayoutSpecInfo and do not reload the file.
        /// </summary>
        private bool _ModifiedByRefresh;

        /// <summary>
        /// Handlers are registered in code; the Loaded handler fills the date formats and then
        /// performs the first RefreshView.
        /// </summary>
        private void AddDelegates()
        {
            numericUpDownStartAtRow.ValueChanged += new System.EventHandler(numericUpDownStartAtRow_ValueChanged);
            numericUpDownCommentIndex.ValueChanged += new System.EventHandler(numericUpDownCommentIndex_ValueChanged);
            numericUpDownFieldLength.ValueChanged += new System.EventHandler(numericUpDownFieldLength_ValueChanged);
            radioButtonFieldLength.Click += new System.Windows.RoutedEventHandler(radioButtonFieldLength_CheckedChanged);
            radioButtonUseStartPositionToDetermineLength.Click += new System.Windows.RoutedEventHandler(RadioButtonUseStartPositionToDetermineLength_Click);
            numericUpDownStartPositionIndex.ValueChanged += new System.EventHandler(numericUpDownStartPositionIndex_ValueChanged);
            numericUpDownDataTypeIndex.ValueChanged += new System.EventHandler(numericUpDownDataTypeIndex_ValueChanged);
            numericUpDownFieldNameIndex.ValueChanged += new System.EventHandler(numericUpDownFieldNameIndex_ValueChanged);
            comboBoxSheet.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(comboBoxSheet_SelectedIndexChanged);
            buttonLoadFile.Click += new System.Windows.RoutedEventHandler(buttonLoadFile_Click);
            textBoxLastFieldLength.TextChanged += new System.Windows.Controls.TextChangedEventHandler(textBoxLastFieldLength_TextChanged);
            fileTextBoxWithButtonXsd.FilePathChanged += fileTextBoxWithButtonXsd_FilePathChanged;
            // Rows added to or removed from the map grid reach LayoutSpecInfo only when the grid
            // loses focus.
            dataGridViewDataTypeMap.LostFocus += DataGridViewDataTypeMap_LostFocus;

            numericUpDownFieldLength.GotFocus += new System.Windows.RoutedEventHandler(this.numericUpDownFieldLength_GotFocus);
            numericUpDownFieldNameIndex.GotFocus += new System.Windows.RoutedEventHandler(this.numericUpDownFieldNameIndex_GotFocus);
            numericUpDownStartPositionIndex.GotFocus += new System.Windows.RoutedEventHandler(this.numericUpDownStartPositionIndex_GotFocus);
            numericUpDownDataTypeIndex.GotFocus += new System.Windows.RoutedEventHandler(this.numericUpDownDataTypeIndex_GotFocus);
            numericUpDownCommentIndex.GotFocus += new System.Windows.RoutedEventHandler(this.numericUpDownCommentIndex_GotFocus);

            Loaded += LayoutSpecBuilder_Load;
        }

        /// <summary>
        /// Copies the grid rows back into the spec's DataTypeMaps. When the grid is empty the
        /// spec's list is left as it is. Edits to existing rows already show in the spec, because
        /// both lists hold the same DataTypeMap objects.
        /// </summary>
        private void DataGridViewDataTypeMap_LostFocus(object sender, RoutedEventArgs e)
        {
            if (DataGridDataSource.Count > 0)
            {
                LayoutSpecInfo.DataTypeMaps.Clear();
                LayoutSpecInfo.DataTypeMaps.AddRange(DataGridDataSource);
            }
        }

        /// <summary>
        /// Pushes each LayoutSpecInfo value into the controls while _ModifiedByRefresh is set, so
        /// the handlers fired by these assignments return without writing back; FillSheets,
        /// BuildGrid and ShowPreview run inside the same guarded span. Enabling controls and
        /// HandleLengthDeterminationModeSelection come after the flag is cleared. That method
        /// returns early while the flag is true, and once run it rewrites both length-related
        /// column indexes from the controls according to the checked radio button.
        /// </summary>
        private void RefreshView()
        {
            if (LayoutSpecInfo == null)
            {
                return;
            }

            _ModifiedByRefresh = true;

            fileTextBoxWithButtonXsd.FilePath = LayoutSpecInfo.FilePath;
            comboBoxDateFormat.SelectedItem = LayoutSpecInfo.DateFormat;
            numericUpDownStartAtRow.Value = LayoutSpecInfo.StartAtRow;
            numericUpDownFieldNameIndex.Value = LayoutSpecInfo.FieldNameColumnIndex;
            numericUpDownStartPositionIndex.Value = LayoutSpecInfo.StartPositionColumnIndex;
            numericUpDownDataTypeIndex.Value = LayoutSpecInfo.DataTypeColumnIndex;
            numericUpDownCommentIndex.Value = LayoutSpecInfo.CommentColumnIndex;
            FillSheets();

            // groupBox1 appears only when the caller has set ShowStartPositionIndexField.
            groupBox1.Visibility = ShowStartPositionIndexField ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            radioButtonFieldLength.IsChecked = (LayoutSpecInfo.FieldLengthDeterminationMode == FieldLengthDeterminationMode.UseFieldLength);
            radioButtonUseStartPositionToDetermineLength.IsChecked = (LayoutSpecInfo.FieldLengthDeterminationMode == FieldLengthDeterminationMode.DetermineLengthUsingStartPosition);

            numericUpDownFieldLength.Value = LayoutSpecInfo.FieldLengthColumnIndex;

            // The last-field length label and box are visible only in
            // DetermineLengthUsingStartPosition mode; HandleLengthDeterminationModeSelection
            // applies the same rule when a radio button is clicked.
            label2.Visibility = textBoxLastFieldLength.Visibility = (LayoutSpecInfo.FieldLengthDeterminationMode == FieldLengthDeterminationMode.DetermineLengthUsingStartPosition) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            textBoxLastFieldLength.Text = LayoutSpecInfo.LastFieldLength.ToString();

            // Rebuilds the map grid's columns and rebinds it to a fresh collection taken from the
            // spec's DataTypeMaps.
            BuildGrid();

            ShowPreview();

            _ModifiedByRefresh = false;

            // With no file loaded, the column index group, both grids, the date format, the start
            // row and the sheet selector are all disabled.
            groupBoxColumnIndexes.IsEnabled = _File != null;
            dataGridViewDataTypeMap.IsEnabled = _File != null;
            dataGridViewFileView.IsEnabled = _File != null;
            comboBoxDateFormat.IsEnabled = _File != null;
            numericUpDownStartAtRow.IsEnabled = _File != null;
            comboBoxSheet.IsEnabled = _File != null;

            HandleLengthDeterminationModeSelection();
        }

        /// <summary>
        /// Recreates the map grid's columns on each call: a text column bound to TypeString that
        /// commits on lost focus, and a combo column bound to DataType whose choices come from a
        /// new DataGridComboBoxSource. DataGridDataSource is then rebuilt from
        /// LayoutSpecInfo.DataTypeMaps, so the spec must not be null here.
        /// </summary>
        private void BuildGrid()
        {
            dataGridViewDataTypeMap.Columns.Clear();
            dataGridViewDataTypeMap.AddTextColumn("Data Type String", "TypeString", false, DataType.String, System.Windows.Data.UpdateSourceTrigger.LostFocus);

            DataGridComboBoxSource = new ObservableCollection<string>();

            PopulateDataTypeComboInMapGrid();

            dataGridViewDataTypeMap.AddComboBoxColumnWithTextBinding("Data Type", DataGridComboBoxSource, "DataType");
            DataGridDataSource = new ObservableCollection<DataTypeMap>(LayoutSpecInfo.DataTypeMaps);
            dataGridViewDataTypeMap.ItemsSource = DataGridDataSource;
        }

        /// <summary>
        /// Opens the spec's file through CPFileStream with the designer's document context and
        /// loads it as a GemBox workbook according to the path's file type. It then wraps the
        /// workbook in a new SelmerelExcelFile carrying the spec's name column, start row and
        /// worksheet. An empty path returns silently. A load exception is reported and leaves the
        /// previous _File in place. The method ends with FillSheets and RefreshView so the sheet
        /// list, preview and enabled state match the new file.
        /// </summary>
        private void ReadFile()
        {
            if (string.IsNullOrEmpty(LayoutSpecInfo.FilePath.UncPath))
            {
                return;
            }
            var excelFile = default(ExcelFile);
            try
            {
                if (!string.IsNullOrEmpty(LayoutSpecInfo.FilePath.UncPath))
                {
                    var excel = CPFileStream.CreateRead(LayoutSpecInfo.FilePath.UncPath, DesignerContext?.DocumentContext);
                    var type = LayoutSpecInfo.FilePath.UncPath.GetFileType();
                    excelFile = ExcelLayout.LoadExcelFile(excel, type);
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex, string.Format(Localizable.Messages.ErrorReadingSpecFile_P0.Text, ex.Message));
                return;
            }

            // A workbook with no worksheets is reported and not kept, because FillSheets falls
            // back to Worksheets[0].
            if (excelFile.Worksheets.Count == 0)
            {
                InfoBoxWPF.Show(Localizable.Messages.FileContainsNoWorksheets.Text);
                return;
            }

            _File = new SelmerelExcelFile(excelFile);

            if (this.LayoutSpecInfo != null)
            {
                // The field name column is the one handed to the wrapper as the column to check
                // for blank rows.
                _File.IndexOfColumnToCheckForBlankRow = LayoutSpecInfo.FieldNameColumnIndex;
                _File.StartAtRow = LayoutSpecInfo.StartAtRow;
                _File.WorkSheet = LayoutSpecInfo.Worksheet;
            }

            FillSheets();
            RefreshView();
        }

        /// <summary>
        /// Binds the preview grid to the DataTable the wrapper produces for display, read-only with
        /// row and column headers; it does nothing until a file is loaded.
        /// </summary>
        private void ShowPreview()
        {
            if (LayoutSpecInfo == null)
                return;
            if(_File == null)
                return;

            dataGridViewFileView.HeadersVisibility = DataGridHeadersVisibility.All;
            dataGridViewFileView.ItemsSource = _File.GetDataTableForDisplay().DefaultView;
            dataGridViewFileView.IsReadOnly = true;
        }

        /// <summary>
        /// Fills the date format combo from the system Formats file when that file exists. A
        /// persistence error while loading is ignored and leaves an empty default Formats, and null
        /// or empty entries are skipped. The Loaded handler awaits this before the first
        /// RefreshView, so the spec's DateFormat can be matched against the loaded items.
        /// </summary>
        private async System.Threading.Tasks.Task PopulateDateFormatsAsync()
        {
            var formatPersister = new FormatsPersister();
            var formats = new Formats();
            if (await FilePath.FileExistsAsync(UserOptions.Instance.GetSystemFilePath("Formats")))
            {
                try
                {
                    formats = formatPersister.LoadXmlFromFile(UserOptions.Instance.GetSystemFilePath("Formats"));
                }
                catch (CPObjectPersistenceException)
                {
                    // suppress error
                }
            }
            comboBoxDateFormat.Items.Clear();
            foreach (var dateFormat in formats.DateFormats)
            {
                if (!string.IsNullOrEmpty(dateFormat))
                {
                    comboBoxDateFormat.Items.Add(dateFormat);
                }
            }
        }

        /// <summary>
        /// Replaces the sheet combo items with the wrapper's worksheet names and selects the spec's
        /// worksheet. It falls back to the workbook's first sheet when the spec names none or names
        /// one the workbook lacks; for example, a spec naming Fields in a workbook with Sheet1 and
        /// Data selects Sheet1. Outside RefreshView, this selection change reaches
        /// comboBoxSheet_SelectedIndexChanged, which stores the name and reloads the sheet.
        /// </summary>
        private void FillSheets()
        {
            if (LayoutSpecInfo == null)
                return;
            if (_File == null)
                return;

            List<string> sheets = this._File.GetWorksheets();
            comboBoxSheet.Items.Clear();
            foreach (string s in sheets)
            {
                comboBoxSheet.Items.Add(s);
            }

            // Set default selection if not specified or the first selection is not existent in the workbook
            if ((string.IsNullOrEmpty(this.LayoutSpecInfo.Worksheet) && this._File.ExcelFile.Worksheets.Count > 0) ||
                !comboBoxSheet.Items.Contains(this.LayoutSpecInfo.Worksheet))
            {
                comboBoxSheet.SelectedItem = _File.ExcelFile.Worksheets[0].Name;
            }
            else
            {
                comboBoxSheet.SelectedItem = LayoutSpecInfo.Worksheet;
            }
        }

        /// <summary>
        /// This is an async void event handler, so exceptions from loading formats or from the
        /// first refresh are caught and shown here rather than escaping the event.
        /// </summary>
        private async void LayoutSpecBuilder_Load(object sender, EventArgs e)
        {
            try
            {
                await PopulateDateFormatsAsync();
                RefreshView();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Stores the path chosen in the file box into the spec; the file itself is read only when
        /// ReadFile runs from the load button or a start-row change. FillSheets works on whatever
        /// _File is currently loaded, so the sheet selected here comes from that workbook.
        /// </summary>
        private void fileTextBoxWithButtonXsd_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }

            LayoutSpecInfo.FilePath = fileTextBoxWithButtonXsd.FilePath;
            FillSheets();

            if (comboBoxSheet.Items.Count > 0)
            {
                comboBoxSheet.SelectedIndex = 0;
            }
            
        }

        #region GotFocus delegates
        /// <summary>
        /// This method scans the Column header of the preview grid and selects the column when an indexer (such as header index) 
        /// is on focus in the UI.
        /// </summary>
        /// <param name="columnIndex">Column Index of the preview grid (starts from 1).</param>
        private void SelectColumnInPreviewGrid(int columnIndex)
        {
            // An index of 0, or one past the last column (for example 5 in a four-column preview),
            // leaves the current selection unchanged.
            if (dataGridViewFileView is null ||
                columnIndex <= 0 ||
                columnIndex > dataGridViewFileView.Columns.Count)
            {
                return;
            }

            // Converts the 1-based index to the grid's 0-based column list, so index 3 looks up
            // Columns[2]. The header is null until the headers have been generated in the visual
            // tree.
            DataGridColumnHeader header = GetColumnHeaderFromColumn(dataGridViewFileView.Columns[columnIndex - 1], dataGridViewFileView);

            if (header != null)
            {
                // Selects that column's cell in every preview row, replacing any earlier
                // selection.
                dataGridViewFileView.SelectedCells.Clear();
                foreach (var item in dataGridViewFileView.Items)
                {
                    dataGridViewFileView.SelectedCells.Add(new DataGridCellInfo(item, header.Column));
                }
            }
        }

        /// <summary>
        /// Stores the new index in the spec and highlights that column in the preview.
        /// </summary>
        private void numericUpDownFieldNameIndex_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }

            LayoutSpecInfo.FieldNameColumnIndex = (int)numericUpDownFieldNameIndex.Value;
            SelectColumnInPreviewGrid(LayoutSpecInfo.FieldNameColumnIndex);
        }

        private void numericUpDownStartPositionIndex_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }

            // Holds the start position column even while the field-length radio button is checked;
            // HandleLengthDeterminationModeSelection resets it to 0 when that mode is next
            // applied.
            LayoutSpecInfo.StartPositionColumnIndex = (int)numericUpDownStartPositionIndex.Value;
            SelectColumnInPreviewGrid(LayoutSpecInfo.StartPositionColumnIndex);
        }

        private void numericUpDownDataTypeIndex_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }

            // After the new column is stored, ApplyIndexValues regenerates the map rows from the
            // file, which discards any mappings already chosen in the grid.
            LayoutSpecInfo.DataTypeColumnIndex = (int)numericUpDownDataTypeIndex.Value;
            SelectColumnInPreviewGrid(LayoutSpecInfo.DataTypeColumnIndex);
            ApplyIndexValues();
        }

        private void numericUpDownCommentIndex_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }

            LayoutSpecInfo.CommentColumnIndex = (int)numericUpDownCommentIndex.Value;
            SelectColumnInPreviewGrid(LayoutSpecInfo.CommentColumnIndex);
        }

        /// <summary>
        /// Focusing an index box highlights the column its current value points to, without
        /// changing the spec; the other GotFocus handlers below work the same way.
        /// </summary>
        private void numericUpDownCommentIndex_GotFocus(object sender, EventArgs e)
        {
            SelectColumnInPreviewGrid((int)numericUpDownCommentIndex.Value);
        }

        private void numericUpDownDataTypeIndex_GotFocus(object sender, EventArgs e)
        {
            SelectColumnInPreviewGrid((int)numericUpDownDataTypeIndex.Value);
        }

        private void numericUpDownStartPositionIndex_GotFocus(object sender, EventArgs e)
        {
            SelectColumnInPreviewGrid((int)numericUpDownStartPositionIndex.Value);
        }

        private void numericUpDownFieldNameIndex_GotFocus(object sender, EventArgs e)
        {
            SelectColumnInPreviewGrid((int)numericUpDownFieldNameIndex.Value);
        }

        private void numericUpDownFieldLength_GotFocus(object sender, EventArgs e)
        {
            SelectColumnInPreviewGrid((int)numericUpDownFieldLength.Value);
        }
        #endregion

        /// <summary>
        /// Only a real change reloads the file, because ReadFile builds a new _File with the new
        /// start row. For example, moving from 1 to 3 reopens the file and refreshes the view,
        /// while setting 3 again does nothing.
        /// </summary>
        private void numericUpDownStartAtRow_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }
            var origStart = LayoutSpecInfo.StartAtRow;
            LayoutSpecInfo.StartAtRow = (int)numericUpDownStartAtRow.Value;

            if (origStart != LayoutSpecInfo.StartAtRow)
            {
                ReadFile();
            }
        }

        /// <summary>
        /// Stores the selected format text; clearing the selection leaves the spec's DateFormat as
        /// it was.
        /// </summary>
        private void comboBoxDateFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }

            if (comboBoxDateFormat.SelectedItem != null)
            {
                LayoutSpecInfo.DateFormat = comboBoxDateFormat.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// Stores the chosen sheet and reloads it. A null selection, such as while FillSheets
        /// clears the items, is ignored.
        /// </summary>
        private void comboBoxSheet_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }

            if (comboBoxSheet.SelectedItem != null)
            {
                LayoutSpecInfo.Worksheet = comboBoxSheet.SelectedItem.ToString();
                LoadSheet();
            }
        }

        /// <summary>
        /// Points the wrapper at the spec's worksheet, regenerates the map rows from it and
        /// refreshes the preview. This needs a loaded _File; the sheet combo is filled only from
        /// one.
        /// </summary>
        private void LoadSheet()
        {
            _File.WorkSheet = LayoutSpecInfo.Worksheet;
            ApplyIndexValues();
            ShowPreview();
        }

        /// <summary>
        /// Clears the maps in both the spec and the grid source, then adds one new DataTypeMap per
        /// type string the spec reads from the file. Both lists receive the same instances, so
        /// later edits in the grid change the spec's objects directly.
        /// </summary>
        private void PopulateDataTypeMaps()
        {
            if(_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }
            if (_File == null)
            {
                return;
            }

            List<string> TypeStrings = LayoutSpecInfo.GetDataTypeStrings(_File);
            LayoutSpecInfo.DataTypeMaps.Clear();
            DataGridDataSource.Clear();
            foreach (string strTypeString in TypeStrings)
            {
                DataTypeMap TypeMap= new DataTypeMap();
                TypeMap.TypeString = strTypeString;
                LayoutSpecInfo.DataTypeMaps.Add(TypeMap);
                DataGridDataSource.Add(TypeMap);
            }
        }

        /// <summary>
        /// Offers only Integer, Real and Any from the DataType enum, using the EnumProcessor names
        /// as the values shown and bound in the combo column.
        /// </summary>
        private void PopulateDataTypeComboInMapGrid()
        {
            foreach (DataType enumDataType in EnumProcessor.GetAllValues(typeof(DataType)))
            {
                if (enumDataType == DataType.Integer || enumDataType == DataType.Real || enumDataType == DataType.Any)
                {
                    DataGridComboBoxSource.Add(EnumProcessor.GetName(typeof(DataType), enumDataType));
                }
            }
        }

        /// <summary>
        /// Entry point for regenerating the map rows after a data type column change or a sheet
        /// change.
        /// </summary>
        private void ApplyIndexValues()
        {
            PopulateDataTypeMaps();
        }

        /// <summary>
        /// The dialog stays open when verification fails. The base handler is called only when
        /// verification succeeds.
        /// </summary>
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            if (Verify())
            {
                base.bitmapButtonOK_Click(sender, e);
            }
        }

        /// <summary>
        /// Runs the spec's own verification in Setting context, then shows only the first error.
        /// Any error at all keeps the dialog open.
        /// </summary>
        private bool Verify()
        {
            VerificationContext context = new VerificationContext();
            LayoutSpecInfo.Verify(context, -1, Transfer.ContextType.Setting);
            if (context.Errors.Count > 0)
            {
                InfoBoxWPF.ShowMessage(this, context.Errors[0].Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The index is stored only when field-length mode is already checked; otherwise the value
        /// change just checks that radio button. Either way, the new column is highlighted in the
        /// preview.
        /// </summary>
        private void numericUpDownFieldLength_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }

            if (radioButtonFieldLength.IsChecked.Value)
            {
                LayoutSpecInfo.FieldLengthColumnIndex = (int)numericUpDownFieldLength.Value;
            }
            else
            {
                radioButtonFieldLength.IsChecked = true;
            }
            SelectColumnInPreviewGrid((int)numericUpDownFieldLength.Value);
        }

        /// <summary>
        /// Wired to Click, so it runs on user clicks and not when code sets IsChecked.
        /// </summary>
        private void radioButtonFieldLength_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }

            HandleLengthDeterminationModeSelection();
        }

        private void RadioButtonUseStartPositionToDetermineLength_Click(object sender, RoutedEventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }

            HandleLengthDeterminationModeSelection();
        }

        /// <summary>
        /// Parses each text edit as an integer into LastFieldLength. Text such as 12a, an empty box
        /// or 99999999999 fails to convert; as does an ArgumentException, it shows a validation
        /// message and restores the last stored value. The restore sets _ModifiedByRefresh so that
        /// rewriting the text does not re-enter this handler.
        /// </summary>
        private void textBoxLastFieldLength_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }
            try
            {
                this.LayoutSpecInfo.LastFieldLength = Convert.ToInt32(textBoxLastFieldLength.Text);
            }
            catch (ArgumentException ex)
            {
                InfoBoxWPF.ShowValidation(this, ex.Message);
                _ModifiedByRefresh = true;
                textBoxLastFieldLength.Text = LayoutSpecInfo.LastFieldLength.ToString();
                _ModifiedByRefresh = false;
            }
            catch (Exception ex) when (ex is FormatException or OverflowException)
            {
                InfoBoxWPF.ShowValidation(this, ex.Message);
                _ModifiedByRefresh = true;
                textBoxLastFieldLength.Text = LayoutSpecInfo.LastFieldLength.ToString();
                _ModifiedByRefresh = false;
            }
        }

        /// <summary>
        /// Resets both length-related column indexes to 0, then sets the mode and copies back only
        /// the index that belongs to the checked radio button. For example, with start position
        /// chosen and its box at 4, StartPositionColumnIndex becomes 4 and FieldLengthColumnIndex
        /// becomes 0. It also enables the matching index box, disables the other, and shows the
        /// last-field length only in start-position mode. If neither button is checked, both
        /// indexes stay 0 and the mode is left unchanged.
        /// </summary>
        private void HandleLengthDeterminationModeSelection()
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            if (LayoutSpecInfo == null)
            {
                return;
            }

            LayoutSpecInfo.FieldLengthColumnIndex = 0;
            LayoutSpecInfo.StartPositionColumnIndex = 0;

            if (radioButtonUseStartPositionToDetermineLength.IsChecked.Value)
            {
                LayoutSpecInfo.FieldLengthDeterminationMode = FieldLengthDeterminationMode.DetermineLengthUsingStartPosition;
                LayoutSpecInfo.StartPositionColumnIndex = (int)numericUpDownStartPositionIndex.Value;
                numericUpDownStartPositionIndex.IsEnabled = true;
                numericUpDownFieldLength.IsEnabled = false;
                label2.Visibility = textBoxLastFieldLength.Visibility = System.Windows.Visibility.Visible;
            }
            else if (radioButtonFieldLength.IsChecked.Value)
            {
                LayoutSpecInfo.FieldLengthDeterminationMode = FieldLengthDeterminationMode.UseFieldLength;
                LayoutSpecInfo.FieldLengthColumnIndex = (int)numericUpDownFieldLength.Value;
                numericUpDownStartPositionIndex.IsEnabled = false;
                numericUpDownFieldLength.IsEnabled = true;
                label2.Visibility = textBoxLastFieldLength.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// This is the only direct way to read a newly chosen file besides a start-row change.
        /// </summary>
        private void buttonLoadFile_Click(object sender, EventArgs e)
        {
            ReadFile();
        }

        #region Methods for Header selection
        /// <summary>
        /// Searches the grid's visual tree for the header whose Column is the given column, and
        /// returns null when no generated header matches.
        /// </summary>
        private DataGridColumnHeader GetColumnHeaderFromColumn(DataGridColumn column, DataGrid dataGrid)
        {
            // Iterate through all the column headers
            foreach (var columnHeader in GetVisualChildCollection<DataGridColumnHeader>(dataGrid))
            {
                if (columnHeader.Column == column)
                {
                    return columnHeader;
                }
            }

            return null;
        }


        /// <summary>
        /// Collects every descendant of type T.
        /// </summary>
        public List<T> GetVisualChildCollection<T>(object parent) where T : Visual
        {
            // A depth-first walk from the parent that fills the list in visual tree order.
            List<T> visualCollection = new List<T>();
            this.GetVisualChildCollection(parent as DependencyObject, visualCollection);
            return visualCollection;
        }

        /// <summary>
        /// Recurses into every child, including ones that matched, so nested descendants of type T
        /// are collected as well.
        /// </summary>
        private void GetVisualChildCollection<T>(DependencyObject parent, List<T> visualCollection) where T : Visual
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T visualChild)
                {
                    visualCollection.Add(visualChild);
                }

                GetVisualChildCollection(child, visualCollection);
            }
        }
        #endregion

        #region Localization Methods
        /// <summary>
        /// Calls the base first, then replaces the fixed file box tag and label set in the
        /// constructor and sets localized captions for this dialog's group boxes, labels, radio
        /// buttons, load button and title.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            fileTextBoxWithButtonXsd.DirectoryDefaultTag = Localizable.Controls.LayoutSpecBuilder_fileTextBoxWithButtonXsd_DirectoryDefaultTag;
            fileTextBoxWithButtonXsd.FilePathLabelText = Localizable.Controls.LayoutSpecBuilder_fileTextBoxWithButtonXsd_FilePathLabelText;

            groupBoxOtherOptions.Header = Localizable.Controls.LayoutSpecBuilder_groupBoxOtherOptions_Text;
            label6.Content = Localizable.Controls.LayoutSpecBuilder_label6_Text;
            label7.Content = Localizable.Controls.LayoutSpecBuilder_label7_Text;
            groupBoxColumnIndexes.Header = Localizable.Controls.LayoutSpecBuilder_groupBoxColumnIndexes_Text;
            groupBox1.Header = Localizable.Controls.LayoutSpecBuilder_groupBox1_Text;
            label2.Content = Localizable.Controls.LayoutSpecBuilder_label2_Text;
            radioButtonFieldLength.Content = Localizable.Controls.LayoutSpecBuilder_radioButtonFieldLength_Text;
            radioButtonUseStartPositionToDetermineLength.Content = Localizable.Controls.LayoutSpecBuilder_radioButtonUseStartPositionToDetermineLength_Text;
            label4.Content = Localizable.Controls.LayoutSpecBuilder_label4_Text;
            label3.Content = Localizable.Controls.LayoutSpecBuilder_label3_Text;
            label1.Content = Localizable.Controls.LayoutSpecBuilder_label1_Text;
            label5.Content = Localizable.Controls.LayoutSpecBuilder_label5_Text;
            D.Content = Localizable.Controls.LayoutSpecBuilder_D_Text;

            label8.Content = Localizable.Controls.LayoutSpecBuilder_label8_Text;
            buttonLoadFile.Content = Localizable.Controls.LayoutSpecBuilder_buttonLoadFile_Text;

            this.Title = Localizable.Controls.LayoutSpecBuilder_Text;

        }
        #endregion

        #endregion
    }
}
