/*
 * Lets the user edit a tree node query dataflow item: filter and distinct expressions, which items
 * to return, case sensitivity, and sort keys entered in a grid. RefreshView loads the item into
 * the controls while _ModifiedByRefresh is set. Each control's change handler writes back to
 * CurrentInstance only when that flag is clear, so loading never echoes values back into the item.
 * Sort keys are not patched per edit: every grid change makes UpdateSortKeys rebuild the whole
 * SortKeys list from the grid rows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.WindowsControls;

using SortOrder = Selmerel.Core.SortOrder;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// This is the Control that defines and Handles the UI Elements of the TreeNodeQuery Form.
    /// Pass in @TreeNodeQuery class to render UI elements. 
    /// </summary>
    public partial class TreeNodeQueryEditorControl : BaseDataFlowItemEditorControl
    {
        public TreeNodeQueryEditorControl()
        {
            // The controls must exist before their events can be hooked, so InitializeComponent
            // has to run first.
            InitializeComponent();

            dataGridView.CellValueChanged +=
                dataGridView_CellValueChanged;

            dataGridView.UserAddedRow +=
                dataGridView_UserAddedRow;

            dataGridView.RowsRemoved +=
                dataGridView_RowsRemoved;

            dataGridView.UserDeletedRow +=
                dataGridView_UserDeletedRow;

            expressionBoxFilter.ExpressionChanged += expressionBox_ExpressionChanged;
            expressionBoxDistinct.ExpressionChanged += expressionBoxDistinct_ExpressionChanged;
        }

        /// <summary>
        /// Converts Base to child class (TreeNodeQuery) for easier and convenient access to properties.
        /// </summary>

        private DataflowItemDataTreeNodeQuery CurrentInstance
            => (DataflowItemDataTreeNodeQuery)Action;

        private void FillGrid()
        {
            // Rows.Clear raises RowsRemoved, which reaches UpdateSortKeys; the caller must already
            // have set _ModifiedByRefresh, or SortKeys would be rebuilt from an empty grid and
            // lost.
            dataGridView.Rows.Clear();
            // Pruning applies only to a flat layout, the same case in which BuildGrid uses the
            // field-name combo column. Keys whose field is no longer in the outbound fields are
            // dropped from the item itself, so the combo column is never given a value missing
            // from its list. If OutboundMeta is null, GetFields is empty and every key is dropped.
            if (CurrentInstance.Layout.Referenced.Count == 0 && CurrentInstance.Layout.Children.Count == 0)
            {
                var fields = GetFields();
                // The doomed keys are collected first and removed in a second loop, so SortKeys is
                // never changed while it is being enumerated.
                var sortKeysToRemove = new List<SortKey>();

                foreach (var sortKey in CurrentInstance.SortKeys)
                {
                    if (!fields.Contains(sortKey.FieldName))
                    {
                        sortKeysToRemove.Add(sortKey);
                    }
                }

                foreach (var sortKey in sortKeysToRemove)
                {
                    CurrentInstance.SortKeys.Remove(sortKey);
                }
            }

            foreach (var sortKey in CurrentInstance.SortKeys)
            {
                // The sort order is written as its enum name, which must match one of the names
                // that BuildGrid binds to the sort order combo.
                dataGridView.Rows.Add(sortKey.FieldName, sortKey.SortOrder.ToString());
            }
        }

        private void dataGridView_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            // Each grid edit event leads here; the list is rebuilt from the whole grid rather than
            // adjusted for a single row.
            UpdateSortKeys();
        }

        private void dataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            UpdateSortKeys();
        }

        private void UpdateSortKeys()
        {
            // Skips the grid events raised while RefreshView is filling the grid, and those raised
            // by the default value written below.
            if (_ModifiedByRefresh) return;

            CurrentInstance.SortKeys.Clear();
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                // Rows with an empty field cell are skipped, for example the blank new-row line at
                // the bottom of the grid.
                if (!string.IsNullOrEmpty(row.Cells[0].FormattedValue.ToString()))
                {
                    // A row with a field but no order gets Ascending. Setting a cell raises
                    // CellValueChanged, so the flag is set around the write; without it the nested
                    // call would clear SortKeys halfway through this loop. Example: rows
                    // ("Amount", "") and ("", "Descending") yield one key, Amount Ascending, and
                    // the second row is ignored.
                    if (string.IsNullOrEmpty(row.Cells[1].FormattedValue.ToString()))
                    {
                        _ModifiedByRefresh = true;
                        row.Cells[1].Value = SortOrder.Ascending.ToString();
                        _ModifiedByRefresh = false;
                    }

                    // Cells are read here by column name, so the grid's columns must carry the
                    // names in _FieldName and _SortOrder.
                    SortOrder sortOrder =
                            (SortOrder)EnumProcessor.Parse(typeof(SortOrder), row.Cells[_SortOrder].FormattedValue.ToString());

                    CurrentInstance.SortKeys.Add(new SortKey
                    {
                        SortOrder = sortOrder,
                        FieldName = row.Cells[_FieldName].FormattedValue.ToString()
                    });
                }
            }
        }

        private void dataGridView_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            UpdateSortKeys();
        }

        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            UpdateSortKeys();
        }

        /// <summary>
        /// These are the column names passed to SetColumnFormatting and the names used to look up
        /// cells in UpdateSortKeys. The column indices used there (0 for the field, 1 for the
        /// order) must agree with them.
        /// </summary>
        private const string _FieldName = "Field";
        private const string _SortOrder = "Sort Order";

        private void BuildGrid()
        {
            dataGridView.Columns.Clear();

            // The choice of column depends on the layout: one with referenced or child items gets
            // a path-picking column, and a flat layout gets a plain list of outbound field names.
            // FillGrid tests the same condition.
            if (CurrentInstance.Layout.Referenced.Count > 0 || CurrentInstance.Layout.Children.Count > 0)
            {
                dataGridView.Columns.Add(GetTreeColumn());
            }
            else
            {
                dataGridView.Columns.Add(GetFlatColumn());
            }

            var sortOrderCombo = new DataGridViewComboBoxColumn();
            sortOrderCombo = (DataGridViewComboBoxColumn)SetColumnFormatting(
                sortOrderCombo, _SortOrder, typeof(string), 1);
            sortOrderCombo.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // The combo offers the SortOrder enum names as strings; UpdateSortKeys parses the
            // chosen string back with EnumProcessor.Parse.
            sortOrderCombo.DataSource = EnumProcessor.GetNames(typeof(SortOrder));

            dataGridView.Columns.Add(sortOrderCombo);
        }

        protected DataGridViewColumn GetTreeColumn()
        {
            // The column gets its own interpreter. The layout is declared in it under its Name,
            // and the column lets the user pick a path through the layout from there.
            RulePathComboColumn column = new RulePathComboColumn();
            column = (RulePathComboColumn)SetColumnFormatting(column, _FieldName, typeof(string), 0);

            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            NetInterpreter interpreter = new NetInterpreter(false);
            ((RuntimeInterpreter)interpreter).Declare(((PersistableBase)CurrentInstance.Layout).Name,
                (IMetaObject)CurrentInstance.Layout, true);
            column.Interpreter = interpreter;

            return column;
        }

        protected DataGridViewColumn GetFlatColumn()
        {
            DataGridViewComboBoxColumn column = new DataGridViewComboBoxColumn();
            column = (DataGridViewComboBoxColumn)SetColumnFormatting(column, _FieldName, typeof(string), 0);
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // The list comes from the item's outbound meta and is rebuilt each time the grid is
            // built.
            var fields = GetFields();
            column.DataSource = fields;
            return column;
        }

        private List<string> GetFields()
        {
            // Returns an empty list, not null, when OutboundMeta is absent, so callers can call
            // Contains without checking.
            var fields = new List<string>();
            if (CurrentInstance.OutboundMeta != null)
            {
                foreach (IMetaElement field in CurrentInstance.OutboundMeta.Elements)
                {
                    fields.Add(((INamed)field).Name);
                }
            }
            return fields;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            // The flag covers every control assignment below. It is cleared only at the end, so no
            // handler writes back while the item is being loaded.
            _ModifiedByRefresh = true;

            // Columns must exist before FillGrid adds rows with two values each.
            BuildGrid();
            FillGrid();

            // The filter and distinct boxes each get a separate interpreter, both declaring the
            // layout's meta under the item's Name.
            NetInterpreter interpreter = new NetInterpreter(false);
            ((RuntimeInterpreter)interpreter).Declare(
                    CurrentInstance.Name,
                    CurrentInstance.Layout.Meta,
                    true);
            expressionBoxFilter.Interpreter = interpreter;
            expressionBoxFilter.Text = CurrentInstance.FilterExpressionText;

            NetInterpreter interpreterDistinct = new NetInterpreter(false);
            ((RuntimeInterpreter)interpreterDistinct).Declare(
                    CurrentInstance.Name,
                    CurrentInstance.Layout.Meta,
                    true);
            expressionBoxDistinct.Interpreter = interpreterDistinct;
            expressionBoxDistinct.Text = CurrentInstance.DistinctValueExpressionText;

            radioButtonReturnAll.Checked = CurrentInstance.ItemReturnType == TreeNodeQueryReturnType.ReturnAll;
            radioButtonReturnFirstN.Checked = CurrentInstance.ItemReturnType == TreeNodeQueryReturnType.ReturnFirstN;
            radioButtonReturnLastN.Checked = CurrentInstance.ItemReturnType == TreeNodeQueryReturnType.ReturnLastN;

            // FirstN and LastN share MaxItemsToReturn, so only the box that matches the current
            // mode is loaded, and the other box keeps whatever it held. Values assigned to these
            // boxes must lie within their Minimum and Maximum, or NumericUpDown throws.
            if (CurrentInstance.ItemReturnType == TreeNodeQueryReturnType.ReturnFirstN)
                numericUpDownFirstNItems.Value = CurrentInstance.MaxItemsToReturn;

            numericUpDownFirstNItems.Enabled = radioButtonReturnFirstN.Checked;

            if (CurrentInstance.ItemReturnType == TreeNodeQueryReturnType.ReturnLastN)
                numericUpDownLastNItems.Value = CurrentInstance.MaxItemsToReturn;

            numericUpDownLastNItems.Enabled = radioButtonReturnLastN.Checked;

            radioButtonReturnItemAtPosition.Checked = CurrentInstance.ItemReturnType == TreeNodeQueryReturnType.ReturnNthRecord;
            // Unlike the other value handlers, the item position handler has no refresh guard.
            // This assignment therefore writes the same ItemPosition straight back.
            numericUpDownItemPosition.Value = CurrentInstance.ItemPosition;
            numericUpDownItemPosition.Enabled = radioButtonReturnItemAtPosition.Checked;

            checkBoxCaseSensitive.Checked = CurrentInstance.IsCaseSensitive;

            _ModifiedByRefresh = false;
        }

        private void radioButtonReturnAll_CheckedChanged(object sender, EventArgs e)
        {
            HandleReturnTypeChange();
        }

        private void HandleReturnTypeChange()
        {
            // When the user switches options, CheckedChanged fires for the button losing its check
            // as well as the one gaining it. The code reads the live Checked states rather than
            // the sender, so the last call records the final selection.
            if (_ModifiedByRefresh)
                return;

            if (radioButtonReturnAll.Checked)
                CurrentInstance.ItemReturnType = TreeNodeQueryReturnType.ReturnAll;
            else if (radioButtonReturnItemAtPosition.Checked)
                CurrentInstance.ItemReturnType = TreeNodeQueryReturnType.ReturnNthRecord;
            else if (radioButtonReturnFirstN.Checked)
                CurrentInstance.ItemReturnType = TreeNodeQueryReturnType.ReturnFirstN;
            else if (radioButtonReturnLastN.Checked)
                CurrentInstance.ItemReturnType = TreeNodeQueryReturnType.ReturnLastN;

            // Only the box for the selected mode stays enabled, so only that box can be edited and
            // change MaxItemsToReturn or ItemPosition.
            numericUpDownFirstNItems.Enabled = radioButtonReturnFirstN.Checked;
            numericUpDownItemPosition.Enabled = radioButtonReturnItemAtPosition.Checked;
            numericUpDownLastNItems.Enabled = radioButtonReturnLastN.Checked;
        }

        private void radioButtonReturnFirstN_CheckedChanged(object sender, EventArgs e)
        {
            HandleReturnTypeChange();
        }

        private void radioButtonReturnLastN_CheckedChanged(object sender, EventArgs e)
        {
            HandleReturnTypeChange();
        }

        #region Event Handlers
        // Hook ExpressionChanged on the expression boxes
        private void expressionBox_ExpressionChanged(object sender, EventArgs e)
        {
            // Ignores text loaded by RefreshView; only user edits reach FilterExpressionText.
            if (_ModifiedByRefresh) return;

            CurrentInstance.FilterExpressionText = expressionBoxFilter.Text;
        }

        private void expressionBoxDistinct_ExpressionChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            CurrentInstance.DistinctValueExpressionText = expressionBoxDistinct.Text;
        }
        #endregion

        private void numericUpDownItemPosition_ValueChanged(object sender, EventArgs e)
        {
            CurrentInstance.ItemPosition = (int)numericUpDownItemPosition.Value;
        }

        private void radioButtonReturnItemAtPosition_CheckedChanged(object sender, EventArgs e)
        {
            HandleReturnTypeChange();
        }

        private void numericUpDownFirstNItems_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Both the FirstN and LastN boxes write the same MaxItemsToReturn.
            // HandleReturnTypeChange disables whichever box does not match the selected mode, so
            // the enabled box wins.
            CurrentInstance.MaxItemsToReturn = (int)numericUpDownFirstNItems.Value;
        }

        private void numericUpDownLastNItems_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.MaxItemsToReturn = (int)numericUpDownLastNItems.Value;
        }

        private void checkBoxCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The guard keeps RefreshView's assignment of IsCaseSensitive from being echoed back.
            CurrentInstance.IsCaseSensitive = checkBoxCaseSensitive.Checked;
        }

        #region Localization

        protected override void LocalizeStrings()
        {
            // The base class runs first, then the designer's fixed texts are replaced with
            // localized strings.
            base.LocalizeStrings();

            groupBox1.Text = Localizable.Controls.TreeNodeQueryEditorControl_groupBox1_Text;
            label1.Text = Localizable.Controls.TreeNodeQueryEditorControl_label1_Text;
            radioButtonReturnItemAtPosition.Text = Localizable.Controls.TreeNodeQueryEditorControl_radioButtonReturnItemAtPosition_Text;
            label2.Text = Localizable.Controls.TreeNodeQueryEditorControl_label2_Text;
            radioButtonReturnAll.Text = Localizable.Controls.TreeNodeQueryEditorControl_radioButtonReturnAll_Text;
            radioButtonReturnFirstN.Text = Localizable.Controls.TreeNodeQueryEditorControl_radioButtonReturnFirstN_Text;
            radioButtonReturnLastN.Text = Localizable.Controls.TreeNodeQueryEditorControl_radioButtonReturnLastN_Text;
            labelFilter.Text = Localizable.Controls.TreeNodeQueryEditorControl_labelFilter_Text;
            labelSortingKeys.Text = Localizable.Controls.TreeNodeQueryEditorControl_labelSortingKeys_Text;
            labelDistinct.Text = Localizable.Controls.TreeNodeQueryEditorControl_labelDistinct_Text;
            checkBoxCaseSensitive.Text = Localizable.Controls.TreeNodeQueryEditorControl_checkBoxCaseSensitive_Text;
        }

        #endregion
    }
}
