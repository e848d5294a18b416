/*
 * Edits a dataflow item's parameter list as name/value rows in a grid, with a validation message
 * for each row. RefreshView rebuilds the columns and copies ItemData.Parameters into
 * ParameterInfoModel rows. Later cell edits and row additions or removals write every row back
 * into ItemData.Parameters through SyncCollectionWithItemData. _ModifiedByRefresh keeps that
 * write-back from running while the grid is being filled or while a write-back is already under
 * way. Names are checked for format and duplicates, and the messages go into hidden ErrorText and
 * HasError columns.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls
{
    public partial class ParametersGridWPF
    {
        /// <summary>
        /// The cast throws if the current instance is not a DataflowItemDataParameterBase.
        /// </summary>
        private DataflowItemDataParameterBase ItemData => (DataflowItemDataParameterBase)_CurrentInstance;

        private bool _ModifiedByRefresh;
        protected string _DefaultValue = Strings.Value1;
        protected string _ParamName = Strings.Name1;
        bool isManualEditCommit;
        /// <summary>
        /// Starts empty; FillGrid replaces it with a fresh collection on each refresh.
        /// </summary>
        private ObservableCollection<ParameterInfoModel> _parametersListForGrid = new ObservableCollection<ParameterInfoModel>();

        public ParametersGridWPF()
        {
            InitializeComponent();

            DataContext = this;

            selmerelDataGridWpf.CellEditEnding += DataGridView_CellEndEdit;
        }

        /// <summary>
        /// Commits the whole row only while a cell is in edit mode, ending edit mode as well;
        /// otherwise it does nothing.
        /// </summary>
        public void Commit()
        {
            if (selmerelDataGridWpf.IsCurrentCellBeingEdited())
            {

                selmerelDataGridWpf.CommitEdit(DataGridEditingUnit.Row, true);
            }
            
        }
        /// <summary>
        /// Called at the end of BuildGrid after all columns exist. The base version changes
        /// nothing.
        /// </summary>
        protected virtual void AdjustReadonlyForColumns()
        {
            // To be overridden by inheriting classes
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // The flag stays set while the grid is rebuilt, so the CollectionChanged and
            // CellEditEnding handlers ignore the changes the rebuild causes.
            _ModifiedByRefresh = true;
            BuildGrid();
            FillGrid();
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Replaces the whole stored list with a string-typed single-value parameter for each row
        /// that has a non-blank name. Rows with validation errors are still written. For example,
        /// rows ("a","1"), ("","2") and ("b"," ") become parameters a=1 and b=null.
        /// </summary>
        private void SyncCollectionWithItemData()
        {
            // Guards against re-entry from the collection and edit handlers while the list is
            // being rewritten.
            if (_ModifiedByRefresh) return;

            _ModifiedByRefresh = true;
            // Item data is rebuilt from the grid, so deleting every row clears the stored
            // parameters.
            ItemData.Parameters.Clear();
            if (_parametersListForGrid.Count >= 1)
            {
                const DataType type = DataType.String;
                foreach (var pathSegmentsGridRow in _parametersListForGrid)
                {
                    if (string.IsNullOrWhiteSpace(pathSegmentsGridRow.Name)) continue;

                    ParameterInfoBase parameter = new ParameterInfoSingleValue(pathSegmentsGridRow.Name, type);
                    parameter.SetCurrentValue(
                         string.IsNullOrWhiteSpace(pathSegmentsGridRow.Value) ?
                              null :
                              pathSegmentsGridRow.Value);
                    ItemData.Parameters.Add(parameter);
                }
            }
            _ModifiedByRefresh = false;
        }

        private void FillGrid()
        {
            selmerelDataGridWpf.ItemsSource = null;

            // Each refresh builds a new row collection from the stored parameters, using each
            // value's string form.
            _parametersListForGrid = new ObservableCollection<ParameterInfoModel>(
                ItemData.Parameters.Select(x => new ParameterInfoModel
                {
                    Name = x.Name,
                    Value = x.CurrentValueStr
                }));

            // The write-back handler is attached to the new collection, so that adding or removing
            // grid rows later updates ItemData.
            _parametersListForGrid.CollectionChanged += ParametersListForGrid_CollectionChanged;

            // Order matters: ValidateName always overwrites ErrorText, so running it after the
            // duplicate scan would erase the duplicate marks.
            ValidateAllNames();
            CheckAllDupeNames();

            selmerelDataGridWpf.ItemsSource = _parametersListForGrid;
        }

        /// <summary>
        /// Builds the grid columns for parameter names and values
        /// </summary>
        private void BuildGrid()
        {
            selmerelDataGridWpf.Columns.Clear();
            // Name and Value are the two editable columns, each 240 wide.
            var labeledParamNameColumn = selmerelDataGridWpf.AddTextColumn(_ParamName, "Name", false, DataType.String, UpdateSourceTrigger.PropertyChanged);
            labeledParamNameColumn.Width = 240;
            var labeledValueColumn = selmerelDataGridWpf.AddTextColumn(_DefaultValue, "Value", false, DataType.String, UpdateSourceTrigger.PropertyChanged);
            labeledValueColumn.Width = 240;
            // The ErrorText and HasError columns are collapsed, so their values can be bound
            // without being shown.
            selmerelDataGridWpf.Columns.Add(new DataGridTextColumn()
            {
                Header = "Error Text",
                Binding = new System.Windows.Data.Binding($"ErrorText") { Mode = System.Windows.Data.BindingMode.OneWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged },
                Width = 100,
                IsReadOnly = true,
                Visibility = Visibility.Collapsed

            });
            selmerelDataGridWpf.Columns.Add(new DataGridTextColumn()
            {
                Header = "Has Error",
                Binding = new System.Windows.Data.Binding($"HasError") { Mode = System.Windows.Data.BindingMode.OneWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged },
                Width = 100,
                IsReadOnly = true,
                Visibility = Visibility.Collapsed
            });

            AdjustReadonlyForColumns();
        }
        /// <summary>
        /// Fires when grid rows are added or removed, and writes the rows back unless a refresh is
        /// in progress.
        /// </summary>
        private void ParametersListForGrid_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_ModifiedByRefresh) return;
            SyncCollectionWithItemData();
        }

        /// <summary>
        /// Handles the CellEndEdit event, the edited name is validated
        /// and shown in the error text column,
        /// any dupe variable names are also validated and show the error text
        /// Updates the collection and saves to ItemData
        /// </summary>
        private void DataGridView_CellEndEdit(object sender, DataGridCellEditEndingEventArgs e)
        {   
            // don't run change procsses if edit was cancelled
            if (e.EditAction == DataGridEditAction.Cancel) return;

            // Order: clear this row's message, check its name format, mark rows that share its
            // name, rescan all pairs for duplicates, then write everything back to ItemData.
            if (_ModifiedByRefresh) return;

            _parametersListForGrid[e.Row.GetIndex()].ErrorText = string.Empty;
            ValidateName(e.Row.GetIndex());
            CheckRowDuplicate(e.Row.GetIndex());
            CheckAllDupeNames();
            SyncCollectionWithItemData();
        }
        /// <summary>
        /// Blank names are never treated as duplicates. Comparison uses ordinal, case-sensitive
        /// string equality, and a duplicate message replaces any format error on the rows it marks.
        /// </summary>
        private void CheckRowDuplicate(int rowIndex)
        {
            var rowSegment = _parametersListForGrid[rowIndex].Name;
            if (string.IsNullOrWhiteSpace(rowSegment)) return;
            // Removes every duplicate message in the grid, including those for other pairs; the
            // CheckAllDupeNames call that follows in DataGridView_CellEndEdit marks those again.
            ClearDuplicates();
            for (int i = 0; i < _parametersListForGrid.Count; i++)
            {

                if (i != rowIndex)
                {
                    if (rowSegment != _parametersListForGrid[i].Name) continue;
                    _parametersListForGrid[i].ErrorText = Strings.ErrorDuplicateParameterNamesFound;
                    _parametersListForGrid[rowIndex].ErrorText = Strings.ErrorDuplicateParameterNamesFound;
                }

            }
        }



        private void ClearDuplicates()
        {
            for (int i = 0; i < _parametersListForGrid.Count; i++)
            {
                // Only duplicate messages are cleared, so format errors on other rows stay.
                if (_parametersListForGrid[i].ErrorText == Strings.ErrorDuplicateParameterNamesFound)
                {
                    _parametersListForGrid[i].ErrorText = string.Empty;
                }

            }
        }

        /// <summary>
        /// Compares each pair once (j &gt; i) and marks both rows. For names ["x","y","x"], rows 0
        /// and 2 are marked and row 1 keeps its current text.
        /// </summary>
        private void CheckAllDupeNames()
        {
            for (int i = 0; i < _parametersListForGrid.Count; i++)
            {
                var nameSegment = _parametersListForGrid[i].Name;
                if (!string.IsNullOrWhiteSpace(nameSegment))
                {

                    for (int j = i + 1; j < _parametersListForGrid.Count; j++)
                    {

                        var checkSegment = _parametersListForGrid[j].Name;
                        if (nameSegment == checkSegment)
                        {
                            _parametersListForGrid[i].ErrorText = _parametersListForGrid[j].ErrorText = Strings.ErrorDuplicateParameterNamesFound;
                        }

                    }
                }
            }
        }

        private void ValidateAllNames()
        {
            for (int i = 0; i < _parametersListForGrid.Count; i++)
            {
                ValidateName(i);

            }
        }
        /// <summary>
        /// A blank name is an error only if the row has a value, so a fully empty row stays clean.
        /// Otherwise the name must not start with a digit and may contain only letters, digits and
        /// '_'. For example, "_a" passes, "1a" fails the first check and "a-b" fails the second.
        /// The message is always written back, which also clears an earlier duplicate mark on the
        /// row.
        /// </summary>
        private void ValidateName(int rowIndex)
        {
            var model = _parametersListForGrid[rowIndex];
            string error = string.Empty;
            if (string.IsNullOrWhiteSpace(model.Name))
            {
                if (!string.IsNullOrWhiteSpace(model.Value))
                {
                    error = Strings.ErrorParameterNameIsEmpty;
                }
            }
            else if (char.IsDigit(model.Name[0]))
            {
                error = Strings.InvalidFormatNameMustStartWithALetter;
            }
            else if (!IsAlphaNumeric(model.Name))
            {
                error = Strings.InvalidFormatNonAlphanumericCharactersAreNotAllowed;
            }
            _parametersListForGrid[rowIndex].ErrorText = error;
        }

        /// <summary>
        /// char.IsLetterOrDigit accepts any Unicode letter or digit, so "é1" passes. An empty
        /// string returns true, but ValidateName only calls this for names that are not blank.
        /// </summary>
        private bool IsAlphaNumeric(string s)
        {
            return s.All(c => char.IsLetterOrDigit(c) || c == '_');
        }
    }
}
