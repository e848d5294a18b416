/*
 * Edits a lookup data-prep command as a grid of key pairs and a checked list of return columns.
 * Each grid row pairs a current-dataset column with a source column; the rows are bound to
 * LookupKeyItems, and the return-column list is filled from the right dataset's element names.
 * Setting LookUpProperties loads the left combo column, the key rows and the checked return
 * columns. UpdateRightDataset rebuilds the right combo column, blanks the right keys and refills
 * the return list. If the left metadata is already stored, it also pairs same-named columns as
 * keys. Reading LookUpProperties rebuilds keys and return columns from the grid and list on every
 * read, and ValidateLookUpControls checks both parts together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using QuaneniaSoftware.Windows.Controls.DataGrid;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.Atl;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepLookUp
{
    /// <summary>
    /// Interaction logic for DataPrepLookUpPropertiesControlWPF.xaml
    /// </summary>
    public partial class DataPrepLookUpPropertiesControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Column 0 is the current-dataset key and column 1 the source key; these indexes also
        /// select the bound property and header in UpdateColumnDataSource.
        /// </summary>
        private readonly int LeftColumnIndex = 0;
        private readonly string LeftColumn = Localizable.Controls.CurrentDatasetColumn;
        private readonly string RightColumn = Localizable.Strings.SourceColumn;
        private readonly int RightColumnIndex = 1;
        /// <summary>
        /// Grid rows; removals here trigger a refresh of the checked return columns.
        /// </summary>
        private ObservableCollection<JoinKeyViewModel> LookupKeyItems { get; } = new();
        /// <summary>
        /// Set by LookUpProperties and needed before UpdateRightDataset can auto-match keys; both
        /// metadata objects feed LookupValidationRule.
        /// </summary>
        private IMetaObject LeftColumnMeta { get; set; }
        private IMetaObject RightColumnMeta { get; set; }

        /// <summary>
        /// Reading builds a new key set from the current rows; assigning replaces every row.
        /// </summary>
        private AtlSelectedKeys LookUpKeys
        {
            get => GetLookUpKeysFromGrid();
            set => UpdateLookUpKeys(value);
        }

        /// <summary>
        /// Reading collects the checked item texts; assigning unchecks everything and checks only
        /// names found in the list.
        /// </summary>
        private AtlSelectedColumns ReturnColumns
        {
            get => GetReturnColumns();
            set => UpdateReturnColumns(value);
        }

        /// <summary>
        /// Response class for Lookup Control
        /// </summary>
        public LookUpCommandProperties LookUpProperties
        {
            // Only LookUpKeys and ReturnColumns are filled; LeftDatasetMeta and VariableData stay
            // unset on the returned object.
            get => GetLookUpCommandProperties(); 
            set
            {
                // The left combo column is rebuilt before the rows are loaded. Return columns can
                // be checked only if the list already holds those names, which UpdateRightDataset
                // fills.
                UpdateLeftDataset(value.LeftDatasetMeta);
                LookUpKeys = value.LookUpKeys;
                LeftColumnMeta = value.LeftDatasetMeta;
                UpdateReturnColumns(value.ReturnColumns);
            }
        }

        public DataPrepLookUpPropertiesControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
        }

        /// <summary>
        /// Clear raises a Reset rather than a Remove, so the return columns are not refreshed here.
        /// </summary>
        public void ClearItems()
        {
            LookupKeyItems.Clear();
        }

        #region Methods

        private void CustomInitialization()
        {
            BuildGrid();
            UpdateGridEventHandlers();
        }

        private void UpdateGridEventHandlers()
        {
            ReturnColsCheckedListBox.ItemCheckedChanged += ReturnColsCheckedListBox_ItemCheck;
            // CollectionChanged fires for adds and resets too; the handler acts only on removals.
            LookupKeyItems.CollectionChanged += DataGridViewOn_RowsRemoved;
            DataGridView.CellEditEnding += DataGridView_CurrentCellDirtyStateChanged;
            KeysJoinDynamicGroupBoxControl.SizeChanged += KeysJoinDynamicGroupBoxControl_SizeChanged;
            DataGridView.SelectionChanged += DataGridView_SelectionChanged; // this will clear the errors when the user selects a row
        }

        private void DataGridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGridValidationHelpers.ClearNewItemPlaceHolderError(DataGridView); // prevents the errors from appearing if there are stale ones
        }

        private void KeysJoinDynamicGroupBoxControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustColumnWidths();
        }

        /// <summary>
        /// Adjusts the list's checked count by the item's new state, e.g. 2 checked plus one being
        /// checked passes 3, while unchecking the only checked item passes 0 and shows the
        /// selection error.
        /// </summary>
        private void ReturnColsCheckedListBox_ItemCheck(object sender, CheckableItemChangedEventArgs e)
        {
            var checkCount = ReturnColsCheckedListBox.CheckedItems.Count;

            if (e.Item.IsSelected == true)
            {
                checkCount += 1;
            }
            if (e.Item.IsSelected == false)
            {
                checkCount -= 1;
            }
            ValidateReturnColumns(checkCount);
        }

        /// <summary>
        /// Hooked to CellEditEnding, and it validates only the first row.
        /// </summary>
        private void DataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            ValidateFirstRow();
        }

        private void DataGridViewOn_RowsRemoved(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Remove)
            {
                return;
            }
            // Rechecks return columns from the left-key names of the remaining rows.
            UpdateReturnColumns();
        }

        private void BuildGrid()
        {
            // Columns are not generated from JoinKeyViewModel; UpdateColumnDataSource inserts them
            // one index at a time.
            DataGridView.AutoGenerateColumns = false;
            DataGridView.Columns.Clear();
            DataGridView.ItemsSource = LookupKeyItems;
        }

        private void UpdateLeftDataset(IMetaObject metaObject)
        {
            UpdateColumnDataSource(LeftColumnIndex, metaObject);
        }

        /// <summary>
        /// Replaces the column at index with a combo column bound to LeftKey or RightKey, offering
        /// the dataset's element names; a null dataset gives null choices.
        /// </summary>
        private void UpdateColumnDataSource(int index, IMetaObject dataSource)
        {
            if (DataGridView.Columns.Count > index)
            {
                DataGridView.Columns.RemoveAt(index);
            }

            string header = index == LeftColumnIndex ? LeftColumn : RightColumn;
            string propName = index == LeftColumnIndex ? "LeftKey" : "RightKey";
            string[] values = dataSource?.Elements.OfType<IMetaElement>().Select(field => field.Name).ToArray();

            var column = DataGridView.InsertComboBoxColumn(header, values, propName, index);
            column = (DataGridComboBoxColumn)SetColumnFormatting(column, header, typeof(string), index);
            AdjustColumnWidths();
            // Clears any sort indicator on the new column.
            column.SortDirection = null;
        }

        /// <summary>
        /// Event-handler form that forwards to the metadata overload.
        /// </summary>
        public void UpdateRightDataset(object sender, IMetaObject e)
        {
            UpdateRightDataset(e);
        }

        /// <summary>
        /// Existing checks are cleared before the items are replaced, and every name is added
        /// unchecked.
        /// </summary>
        private void FillReturnColumns(IMetaObject metaObject)
        {
            UncheckAllColumns();

            var metaElements = new List<string>();

            metaElements.AddRange(metaObject.Elements.OfType<IMetaElement>().Select(element => element.Name).ToArray());

            ReturnColsCheckedListBox.Items.Clear();
            foreach (string header in metaElements)
            {
                ReturnColsCheckedListBox.AddItem(header, false, null);
            }
        }

        public void UpdateRightDataset(IMetaObject metaObject)
        {
            RightColumnMeta = metaObject;
            UpdateColumnDataSource(RightColumnIndex, metaObject);
            // Right keys are blanked because earlier names may not exist in the new dataset; the
            // left keys stay.
            ClearColumnRows(RightColumnIndex);
            FillReturnColumns(metaObject);

            // Without left metadata no key pairs can be derived, and the return columns are left
            // unchecked.
            if (LeftColumnMeta is null) return;

            var lookUpKeys = GetLookUpKeys(LeftColumnMeta, metaObject).ToList();
            // Rows are replaced only when at least one name is shared; otherwise the rows keep
            // their left keys with empty right keys.
            if (lookUpKeys.Count > 0)
            {
                LookUpKeys = new AtlSelectedKeys(lookUpKeys);
            }

            UpdateReturnColumns();
        }

        /// <summary>
        /// Null keys or null Nodes leave the grid empty.
        /// </summary>
        private void UpdateLookUpKeys(AtlSelectedKeys keys)
        {
            LookupKeyItems.Clear();
            var nodes = keys?.Nodes;
            if (nodes is null) return;
            AddToLookupColumns(nodes);
        }

        private void AddToLookupColumns(List<AtlKey> nodes)
        {
            foreach (var node in nodes)
            {
                // Both sides use the column name token only; other parts of the selected key are
                // not carried into the row.
                string leftColumnName = node.LeftSelectedKey.Column.Name.Token;
                string rightColumnName = node.RightSelectedKey.Column.Name.Token;

                var joinKeyViewModel = new JoinKeyViewModel { LeftKey = leftColumnName, RightKey = rightColumnName };

                // Add the created JoinKeyViewModel to the ObservableCollection.
                LookupKeyItems.Add(joinKeyViewModel);
            }
        }

        /// <summary>
        /// Names absent from the list are skipped, e.g. ["A","B"] with only "A" listed checks just
        /// "A".
        /// </summary>
        private void UpdateReturnColumns(AtlSelectedColumns valueReturnColumns)
        {
            UncheckAllColumns();
            string[] returnColumnNames = valueReturnColumns.Nodes.Select(column => column.Name.Token).ToArray();
            for (int i = 0; i < returnColumnNames.Length; i++)
            {
                string[] names = returnColumnNames;
                string selectedColumn = names[i];
                var itemInList = ReturnColsCheckedListBox.Items.FirstOrDefault(item => item.Text == selectedColumn);
                if (itemInList is not null)
                {
                    ReturnColsCheckedListBox.SetItemChecked(itemInList, true);
                }
            }
        }

        /// <summary>
        /// Return columns come from the left-key names, so they get checked only where the right
        /// list has an item of the same text. With no keys the current checks are kept.
        /// </summary>
        private void UpdateReturnColumns()
        {
            var selectedAtlColumn = GetSelectedAltColumn();
            if (selectedAtlColumn is null) return;
            if (selectedAtlColumn.ToList().Count > 0)
            {
                ReturnColumns = new AtlSelectedColumns(selectedAtlColumn);
            }
        }

        private AtlSelectedColumns GetReturnColumns()
        {
            AtlSelectedColumns retColumns = new AtlSelectedColumns();
            foreach (CheckableItem item in ReturnColsCheckedListBox.CheckedItems)
            {
                retColumns.Nodes.Add(new AtlColumn(item.Text));
            }

            return retColumns;
        }

        /// <summary>
        /// Only the first row decides the early exit: if both its keys are null, nothing is
        /// returned even when later rows are filled. Otherwise rows missing either key are skipped.
        /// </summary>
        private AtlSelectedKeys GetLookUpKeysFromGrid()
        {
            var lookUpKeys = new AtlSelectedKeys();
            if(AreDataGridRowsNull())
                return lookUpKeys;
            foreach (var row in LookupKeyItems)
            {
                if (IsRowNull(row)) continue;
                lookUpKeys.Nodes.Add(GetAtlKey(row));
            }
            return lookUpKeys;
        }

        private bool IsRowNull(JoinKeyViewModel row)
        {
            // Treats both null and empty strings as missing, unlike AreDataGridRowsNull.
            return string.IsNullOrEmpty(row.LeftKey) || string.IsNullOrEmpty(row.RightKey);
        }

        private bool AreDataGridRowsNull()
        {
            if (LookupKeyItems.Count == 0) return true;
            var row = LookupKeyItems[0];
            // Only nulls count here, so rows blanked to empty strings by ClearColumnRows do not
            // trigger the early exit.
            return row.LeftKey == null && row.RightKey == null;
        }

        private static AtlKey GetAtlKey(JoinKeyViewModel row)
        {
            AtlDatasetColumnKey GetKey(string key)
            {
                return new AtlDatasetColumnKey() { Column = new AtlColumn(key) };
            }

            // Null keys become empty strings before being wrapped as dataset column keys.
            return new AtlKey(GetKey(row.LeftKey ?? string.Empty), GetKey(row.RightKey ?? string.Empty));
        }

        private LookUpCommandProperties GetLookUpCommandProperties()
        {
            return new LookUpCommandProperties
            {
                LookUpKeys = LookUpKeys,
                ReturnColumns = ReturnColumns,
            };
        }

        /// <summary>
        /// Blanks one side of each row in place instead of removing rows, so no Remove notification
        /// fires.
        /// </summary>
        private void ClearColumnRows(int index)
        {
            foreach (var row in LookupKeyItems)
            {
                if (index == LeftColumnIndex)
                {
                    row.LeftKey = string.Empty;
                }
                else if (index == RightColumnIndex)
                {
                    row.RightKey = string.Empty;
                }
            }
        }

        private void UncheckAllColumns()
        {
            foreach (CheckableItem item in ReturnColsCheckedListBox.CheckedItems)
            {
                ReturnColsCheckedListBox.SetItemChecked(item, false);
            }
        }

        private IEnumerable<AtlKey> GetLookUpKeys(IMetaObject leftMeta, IMetaObject rightMeta)
        {
            // One key per column name present in both datasets, built from a single identifier
            // rather than a left/right pair.
            return from item in GetCommonNames(leftMeta, rightMeta)
                   let name = item.Name
                   select new AtlKey(new AeIdentifier(name));
        }

        private IEnumerable<IMetaElement> GetCommonNames(IMetaObject leftMeta, IMetaObject rightMeta)
        {
            // Keeps left elements whose name the right dataset's Elements collection reports as
            // contained; order follows the left dataset.
            return leftMeta.Elements.Cast<IMetaElement>()
                   .Where(item => rightMeta.Elements.Contains(item.Name));
        }

        private IEnumerable<AtlColumn> GetSelectedAltColumn()
        {
            if (LookUpKeys == null) return null;
            var atlColumns = new List<AtlColumn>();
            
            // Takes the left column name of each key; right names are not used.
            LookUpKeys.Nodes.ForEach(key => atlColumns.Add(new AtlColumn(key.LeftSelectedKey.Column.Name.Token)));
            return atlColumns;
        }
        
        /// <summary>
        /// Only the first row is checked. An incomplete row gets the keys-required message, and a
        /// later pass clears only that same message, so other row errors stay.
        /// </summary>
        private bool ValidateFirstRow()
        {
            if (LookupKeyItems.Count < 1)
            {
                return false;
            }
            var firstRow = LookupKeyItems[0];
            var row = DataGridView.GetRow(firstRow);
            string cellValue1 = firstRow.LeftKey;
            string cellValue2 = firstRow.RightKey;

            if (DataGridValidationHelpers.IsRowIncomplete(cellValue1, cellValue2))
            {
                row.SetRowErrorMessage(Localizable.Messages.ErrorKeysRequired.Text);
                return false;
            }
            
            // If there is an error message for this row, then clear it
            if (DataGridRowExtensions.GetRowErrorMessage(row) == Localizable.Messages.ErrorKeysRequired.Text)
            {
                row.SetRowErrorMessage(string.Empty);
            }
            
            return true;
        }

        private bool ValidateReturnColumns(int? checkCount = null)
        {
            // An explicit count wins, for use during a check change; otherwise the current checked
            // count is used.
            return checkCount.HasValue ? SetReturnColumnError(checkCount) : SetReturnColumnError(ReturnColsCheckedListBox.CheckedItems.Count);
        }

        private bool SetReturnColumnError(int? checkCount)
        {
            // A null count compares false and so sets the error.
            if (checkCount > 0)
            {
                DataPrepValidations.ClearError(ReturnColumnErrorProvider);
                return true;
            }
            else
            {
                ReturnColumnErrorProvider.SetToolTipErrorText(Localizable.Messages.ErrorColumnSelection.Text);
                return false;
            }
        }

        //Call from the parent control when the return column grid is empty to clear the error
        public void ClearReturnColumnError()
        {
            // Does nothing while the list has items, so an existing selection error stays.
            if (ReturnColsCheckedListBox.Items.Count == 0)
                DataPrepValidations.ClearError(ReturnColumnErrorProvider);
        }

        private bool ValidateGridControl()
        {
            // The rules list is cleared before and after, so only the no-rows rule takes part in
            // TriggerGridRules.
            DataGridView.RowValidationRules.Clear();

            SetValidationsRules();

            bool isValid = DataGridValidationHelpers.TriggerGridRules(DataGridView, DataPrepConstants.Lookup);

            if (isValid)
            {
                // The rules run in order and each runs only if the previous passed: first empty
                // LeftKey/RightKey cells, then LookupValidationRule on both datasets' metadata.
                isValid = DataGridValidationHelpers.TriggerSpecificGridRule(DataGridView,
                    new IsEmptyColumnValidationRule(DataGridView, new() { DataPrepConstants.LeftKey, DataPrepConstants.RightKey }, Localizable.Messages.ErrorKeysRequired.Text),
                    DataPrepConstants.Lookup, false);

                if (isValid)
                {
                    isValid = DataGridValidationHelpers.TriggerSpecificGridRule(DataGridView,
                        new LookupValidationRule(DataGridView, LeftColumnMeta, RightColumnMeta),
                        DataPrepConstants.Lookup, false);
                }
            }

            DataGridView.RowValidationRules.Clear();

            return isValid;
        }

        private void SetValidationsRules()
        {
            DataGridView.RowValidationRules.Add(new NoRowsSelectedValidationRule(DataGridView, Localizable.Messages.ErrorKeysRequired.Text));
        }

        public bool ValidateLookUpControls()
        {
            // Both checks run before the result is combined, so the return-column error is shown
            // even when the grid fails.
            bool isGridValid = ValidateGridControl();
            bool isValidReturnColumns = ValidateReturnColumns();

            if (isGridValid && isValidReturnColumns)
                return true;
            return false;
        }

        public void CancelEditMode()
        {
            // Row editing is cancelled before cell editing.
            DataGridView.CancelEdit(DataGridEditingUnit.Row);
            DataGridView.CancelEdit(DataGridEditingUnit.Cell); 
        }

        private void AdjustColumnWidths()
        {
            // Subtracts the grid margins and one LookupGridColumnWidth from the group box width;
            // e.g. width 600, margins 10 and 10, constant 20 gives 560.
            double totalWidth = KeysJoinDynamicGroupBoxControl.ActualWidth - DataGridView.Margin.Left - DataGridView.Margin.Right - DataPrepConstants.LookupGridColumnWidth;

            var columnCount = DataGridView.Columns.Count;
            if (columnCount > 0)
            {
                // Continuing the example, two columns get 560/2 - 20 = 260 each; narrow widths are
                // clamped to 0.
                double columnWidth = Math.Max(0, totalWidth / columnCount - DataPrepConstants.LookupGridColumnWidth);

                foreach (var column in DataGridView.Columns)
                {
                    column.Width = new DataGridLength(columnWidth);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Carries the lookup settings into and out of the control; the setter reads LeftDatasetMeta,
    /// LookUpKeys and ReturnColumns, and VariableData is not read in this file.
    /// </summary>
    public class LookUpCommandProperties
    {
        public IMetaObject LeftDatasetMeta;
        public Selmerel.Core.IDataObject VariableData;
        /// <summary>
        /// Starts empty so a default instance has non-null key and column sets.
        /// </summary>
        public AtlSelectedKeys LookUpKeys = new();
        public AtlSelectedColumns ReturnColumns = new();
    }

    /// <summary>
    /// Pairs the right dataset's command info with the lookup properties; nothing in this file
    /// reads it.
    /// </summary>
    public class LookUpControlProperties
    {
        public AtlCommandInfo AtlRightDataset;
        public LookUpCommandProperties LookUpCommandProperties;
    }
}
