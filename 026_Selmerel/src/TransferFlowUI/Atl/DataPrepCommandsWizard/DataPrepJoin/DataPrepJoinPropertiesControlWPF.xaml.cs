/*
 * Edits a join's type and key pairs using an enum combo box and a data grid bound to JoinKeyItems.
 * The grid has two combo-box columns: left fields at index 0 and right fields at index 1, each
 * listing field names from a metadata object. The JoinProperties setter loads the type, the left
 * column and the key rows. Its getter builds fresh JoinCommandProperties from the combo box and
 * the grid, without LeftDatasetMeta. New right metadata clears the right selections and, when left
 * metadata is known, proposes a key for each field name both sides share. Validation rules exist
 * only during ValidateGridControl.
 */
using Selmerel.BaseControls;
using Selmerel.DataTransfer.Atl;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using System.Windows.Controls;
using DataGridComboBoxColumn = System.Windows.Controls.DataGridComboBoxColumn;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepJoin
{
    public partial class DataPrepJoinPropertiesControlWPF : BaseDataFlowItemEditorControlWPF
    {
        private AtlJoinType CurrentJoinType
        {
            get => (AtlJoinType)JoinEnumComboBox.CurrentEnumValue;

            set => UpdateJoinTypeEnumBox(value);
        }
        private IMetaObject LeftColumnMeta { get; set; }
        private IMetaObject RightColumnMeta { get; set; }
        /// <summary>
        /// Left unassigned, so it is 0, placing the left column first.
        /// </summary>
        private readonly int LeftColumnIndex;
        private readonly string LeftColumn = Localizable.Strings.LeftField;
        private readonly string RightColumn = Localizable.Strings.RightField;
        private readonly int RightColumnIndex = 1;
        /// <summary>
        /// The getter rebuilds keys from the grid rows on every read; the setter replaces all rows.
        /// </summary>
        private AtlSelectedKeys JoinKeys
        {
            get => GetJoinKeysFromGrid();

            set => UpdateJoinKeys(value);
        }
        private ObservableCollection<JoinKeyViewModel> JoinKeyItems { get; } =
            new ObservableCollection<JoinKeyViewModel>();

        public JoinCommandProperties JoinProperties
        {
            get { return GetJoinCommandProperties(); }
            set
            {
                // Order matters: the type is set, then the left column is rebuilt, then left
                // metadata is kept for auto keys and validation, then the rows are replaced.
                CurrentJoinType = value.JoinType;
                UpdateLeftDataset(value.LeftDatasetMeta);
                LeftColumnMeta = value.LeftDatasetMeta;
                JoinKeys = value.JoinKeys;
            }
        }

        public DataPrepJoinPropertiesControlWPF()
        {
            InitializeComponent();

            FillJoinTypeEnumBox();

            BuildGrid();

            UpdateGridEventHandlers();
        }

        private void UpdateGridEventHandlers()
        {
            GroupBoxLayoutEditor.SizeChanged += GroupBoxLayoutEditor_SizeChanged;
            DataGridView.SelectionChanged += DataGridView_SelectionChanged;
        }

        private void DataGridView_SelectionChanged(object sender, SelectionChangedEventArgs e) => DataGridValidationHelpers.ClearNewItemPlaceHolderError(DataGridView);

        private void GroupBoxLayoutEditor_SizeChanged(object sender, SizeChangedEventArgs e) => AdjustColumnWidths();

        private AtlSelectedKeys GetJoinKeysFromGrid()
        {
            var atlSelectedKeys = new AtlSelectedKeys();

            // A lone row with both keys null counts as no keys, so the result is an empty key set.
            if (AreDataGridRowsNull())
            {
                return atlSelectedKeys;
            }

            foreach (var row in JoinKeyItems)
            {
                atlSelectedKeys.Nodes.Add(GetAtlKey(row));
            }

            return atlSelectedKeys;
        }

        /// <summary>
        /// True for zero rows, or for one row with both keys null; two or more rows always return
        /// false, even if they are blank.
        /// </summary>
        private bool AreDataGridRowsNull()
        {
            if (JoinKeyItems.Count > 1)
                return false;

            if (JoinKeyItems.Count == 0) return true;

            var selectedJoinKeyRowModel = JoinKeyItems[0];

            return selectedJoinKeyRowModel.LeftKey == null && selectedJoinKeyRowModel.RightKey == null;
        }

        private static AtlKey GetAtlKey(JoinKeyViewModel row)
        {
            AtlDatasetColumnKey GetKey(string key) => new AtlDatasetColumnKey
            {
                Column = new AtlColumn(key),
            };

            // Null selections become empty column names, e.g. row ("Id", null) gives right name
            // "", which BuildJoinCommand later discards.
            return new AtlKey(GetKey(row.LeftKey ?? string.Empty), GetKey(row.RightKey ?? string.Empty));
        }

        private JoinCommandProperties GetJoinCommandProperties()
        {
            // LeftDatasetMeta, VariableData and LeftDatasetName stay unset in the returned object.
            return new JoinCommandProperties
            {
                JoinType = CurrentJoinType,
                JoinKeys = JoinKeys
            };
        }

        private void UpdateLeftDataset(IMetaObject metaObject)
        {
            UpdateColumnDataSource(LeftColumnIndex, metaObject);
        }

        private void UpdateJoinTypeEnumBox(AtlJoinType joinType)
        {
            JoinEnumComboBox.CurrentEnumValue = joinType;
        }

        private void FillJoinTypeEnumBox()
        {
            JoinEnumComboBox.EnumType = typeof(AtlJoinType);

            JoinEnumComboBox.CurrentEnumValue = AtlJoinType.Inner;
        }

        private void BuildGrid()
        {
            // Columns are added later by UpdateColumnDataSource; until then the grid has none and
            // AdjustColumnWidths returns early.
            DataGridView.AutoGenerateColumns = false;
            DataGridView.Columns.Clear();

            DataGridView.ItemsSource = JoinKeyItems;
            AdjustColumnWidths();
        }

        /// <summary>
        /// Blanks one side's selection in every row, keeping the rows themselves.
        /// </summary>
        private void ClearColumnRows(int index)
        {
            foreach (var row in JoinKeyItems)
            {
                if (index == LeftColumnIndex)
                {
                    row.LeftKey = string.Empty;
                    continue;
                }

                if (index == RightColumnIndex)
                {
                    row.RightKey = string.Empty;
                }
            }
        }

        private void UpdateJoinKeys(AtlSelectedKeys keys)
        {
            JoinKeyItems.Clear();

            var nodes = keys?.Nodes;

            // Null keys leave the grid with no rows.
            if (nodes == null) return;

            AddToJoinColumns(nodes);

        }

        private void AddToJoinColumns(List<AtlKey> nodes)
        {
            foreach (var node in nodes)
            {
                var leftKey = node.LeftSelectedKey.Column.Name.Token;

                var rightKey = node.RightSelectedKey.Column.Name.Token;

                var joinColumn = new JoinKeyViewModel
                {
                    LeftKey = leftKey,
                    RightKey = rightKey,
                };

                JoinKeyItems.Add(joinColumn);
            }
        }

        public void UpdateRightDataset(object sender, IMetaObject e)
        {
            UpdateRightDataset(e);
        }

        public void UpdateRightDataset(IMetaObject metaObject)
        {
            RightColumnMeta = metaObject;
            UpdateColumnDataSource(RightColumnIndex, metaObject);
            // Right selections are cleared because previously chosen names may not exist in the
            // new metadata.
            ClearColumnRows(RightColumnIndex);

            if (LeftColumnMeta == null)
            {
                return;
            }

            var joinKeys = GetJoinKeys(LeftColumnMeta, metaObject).ToList();

            // Rows are replaced only when a shared name exists; e.g. left {Id,Name} and right
            // {Id,Date} give one key built from Id. Otherwise rows stay with blank right keys.
            if (joinKeys.Count > 0)
            {
                JoinKeys = new AtlSelectedKeys(joinKeys);
            }
        }

        private IEnumerable<AtlKey> GetJoinKeys(IMetaObject leftMeta, IMetaObject rightMeta)
        {
            var commonNameMetaElements = GetCommonNames(leftMeta, rightMeta);
            var keyNames = commonNameMetaElements.Select(commonNameMetaElement
                => commonNameMetaElement.Name);
            var joinKeys = keyNames.Select(name => new AtlKey(new AeIdentifier(name)));

            return joinKeys;
        }

        private IEnumerable<IMetaElement> GetCommonNames(IMetaObject leftMeta, IMetaObject rightMeta)
        {
            // Keeps the left field order and matches each left element's name through
            // rightMeta.Elements.Contains.
            return leftMeta.Elements.Cast<IMetaElement>()
                .Where(item => rightMeta.Elements.Contains(item.Name));
        }

        public bool ValidateGridControl()
        {
            // Rules are cleared before and after the check, so they apply only here and do not
            // pile up across calls.
            DataGridView.RowValidationRules.Clear();
            SetValidationRules();
            bool hasError = DataGridValidationHelpers.TriggerGridRules(DataGridView, DataPrepConstants.Join);
            DataGridView.RowValidationRules.Clear();
            return hasError;
        }

        private void SetValidationRules()
        {
            DataGridView.RowValidationRules.Add(new NoRowsSelectedValidationRule(DataGridView, Localizable.Messages.ErrorKeysRequired.Text));
            DataGridView.RowValidationRules.Add(new IsEmptyColumnValidationRule(DataGridView, new List<string> { DataPrepConstants.RightKey, DataPrepConstants.LeftKey }));
            // The join rule receives the current left and right metadata, so it reflects whatever
            // was last loaded.
            DataGridView.RowValidationRules.Add(new JoinValidationRule(DataGridView, LeftColumnMeta, RightColumnMeta));
        }

        public void CancelEditMode()
        {
            // Cancels the pending row edit, then any cell edit.
            DataGridView.CancelEdit(DataGridEditingUnit.Row);
            DataGridView.CancelEdit(DataGridEditingUnit.Cell);
        }

        private void UpdateColumnDataSource(int index, IMetaObject dataSource)
        {
            // An existing column at this index is removed, and the replacement is inserted at the
            // same position.
            if (DataGridView.Columns.Count > index)
            {
                DataGridView.Columns.RemoveAt(index);
            }

            var columnName = index == LeftColumnIndex ? LeftColumn : RightColumn;
            var columnKey = index == LeftColumnIndex ? "LeftKey" : "RightKey";
            // Null metadata gives the combo column a null value list.
            var columnValues = dataSource?.Elements.OfType<IMetaElement>().Select(field => field.Name).ToArray();

            var column = DataGridView.InsertComboBoxColumn(columnName, columnValues, columnKey, index);
            column = (DataGridComboBoxColumn)SetColumnFormatting(column, columnName, typeof(string), index);

            // Clears any sort indicator on the new column.
            column.SortDirection = null;

            AdjustColumnWidths();
        }

        private void AdjustColumnWidths()
        {
            var actualWidth = GroupBoxLayoutEditor.ActualWidth - DataGridView.Margin.Left - DataGridView.Margin.Right;
            var columnsCount = DataGridView.Columns.Count;


            if (columnsCount <= 0) return;
            // Splits the width left after the grid margins across the columns, less a fixed
            // constant, never below 0; e.g. 400 wide with 10 per margin gives 380, or 190 per
            // column before the subtraction.
            var divisionWidth = Math.Max(0, (actualWidth / columnsCount) - DataPrepConstants.JoinGroupBoxColumnWidth);
            foreach (var column in DataGridView.Columns)
            {
                column.Width = divisionWidth;
            }

        }
    }
}
