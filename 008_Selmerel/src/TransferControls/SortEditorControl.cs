/*
 * Edits a sort step: a two-column grid of field and sort order, plus three check boxes, all
 * written straight into the DataflowItemDataSort held in Action. RefreshView rebuilds the columns,
 * refills the rows from SortKeys and sets the check boxes. It raises _ModifiedByRefresh for the
 * whole pass so the change handlers skip writing back. Any user edit, added row or removed row
 * rebuilds the whole SortKeys list from the grid through UpdateSortKeys. CellEnter, CellClick and
 * CellStateChanged share the _cellEnter flag. Through it, a click that only changes cell state
 * away from an entered cell can append a fresh empty row.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using QuaneniaSoftware.Bars.WinForms;
using static Selmerel.Localization.Localizable;
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win;

namespace Selmerel.TransferControls
{
    public class SortEditorControl : BaseDataFlowItemEditorControl
    {
        private CheckBox checkBoxCaseSensitive;
        private CheckBox checkBoxDistinctOnly;
        private CheckBox checkBoxNullHighest;
        private SelmerelDataGridView dataGridView;
        private GroupBox groupBox;

        /// <summary>
        /// Set by every CellEnter or CellClick, even out of range, and reset by the next
        /// CellStateChanged. That lets the state change caused by entering a cell pass without
        /// adding a row.
        /// </summary>
        private bool _cellEnter;
        /// <summary>
        /// These header texts also act as the cell keys that UpdateSortKeys uses to read each row.
        /// </summary>
        private string _FieldName = Strings.Field;
        private string _SortOrder = Strings.SortOrder;

        public SortEditorControl()
        {
            InitializeComponent();

            dataGridView.CellValueChanged += dataGridView_CellValueChanged;
            dataGridView.UserAddedRow += dataGridView_UserAddedRow;
            dataGridView.UserDeletedRow += dataGridView_UserDeletedRow;
            dataGridView.RowsRemoved += DataGridView_RowsRemoved;
            dataGridView.DataError += DataGridView_DataError;
            dataGridView.CellEnter += DataGridView_CellEnter;
            dataGridView.CellClick += DataGridView_CellEnter;
            dataGridView.CellStateChanged += DataGridView_CellStateChanged;
        }

        private void DataGridView_CellStateChanged(object sender, DataGridViewCellStateChangedEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            if (_cellEnter)
            {
                _cellEnter = false;
                return;
            }

            // Auto add a new row if last row is empty and user clicked somewhere else on the grid
            if (e.Cell.RowIndex == dataGridView.RowCount - 1 && e.Cell.Value == null)
                dataGridView.Rows.Add();
        }

        private void DataGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            _cellEnter = true;
            // Header clicks report -1 indexes, so they are rejected before indexing Rows or Cells.
            if (e.ColumnIndex < 0 || e.ColumnIndex >= dataGridView.ColumnCount || e.RowIndex < 0 || e.RowIndex >= dataGridView.RowCount)
                return;
            if (_ModifiedByRefresh)
                return;

            // A combo cell that shows a value but holds null gets that shown value stored.
            // UpdateSortKeys and the null checks here then see it as real data.
            var cell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewComboBoxCell;
            if (cell != null && cell.Value == null)
                cell.Value = cell.EditedFormattedValue;
        }

        private void DataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // The row is only marked. CellValueChanged clears the mark on the next accepted edit
            // of that row.
            dataGridView.Rows[e.RowIndex].ErrorText = Messages.InvalidSortKey.Text;
        }

        private DataflowItemDataSort CurrentInstance => (DataflowItemDataSort)Action;

        private void DataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            UpdateSortKeys();
        }

        private void dataGridView_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            UpdateSortKeys();
        }

        /// <summary>
        /// Clear-and-rebuild keeps SortKeys in grid row order, one key per row with a field. For
        /// example, rows (Name, empty) and (empty, Descending) give one key: Name Ascending. The
        /// ascending default is written back into the row under the guard so CellValueChanged does
        /// not fire a nested rebuild.
        /// </summary>
        private void UpdateSortKeys()
        {
            if (_ModifiedByRefresh)
                return;
            CurrentInstance.SortKeys.Clear();
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                // Covers the trailing new-row and any row whose field was never chosen.
                if (string.IsNullOrEmpty(row.Cells[0].FormattedValue.ToString()))
                    continue;
                if (string.IsNullOrEmpty(row.Cells[1].FormattedValue.ToString()))
                {
                    _ModifiedByRefresh = true;
                    row.Cells[1].Value = Core.SortOrder.Ascending.ToString();
                    _ModifiedByRefresh = false;
                }

                var sortOrder = (Core.SortOrder)EnumProcessor.Parse(typeof(Core.SortOrder), row.Cells[_SortOrder].FormattedValue.ToString());
                CurrentInstance.SortKeys.Add(new SortKey
                {
                    SortOrder = sortOrder,
                    FieldName = row.Cells[_FieldName].FormattedValue.ToString()
                });
            }

        }

        private void dataGridView_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            UpdateSortKeys();
        }


        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            // A sort order picked before a field is undone. The row is reset to no field and
            // Ascending. Adding rows stays blocked until a later accepted edit turns it back on at
            // the next step.
            if (e.ColumnIndex == 1 && dataGridView.Rows[e.RowIndex].Cells[0].Value == null)
            {
                _ModifiedByRefresh = true;
                dataGridView.AllowUserToAddRows = false;
                InfoBox.ShowError(Messages.PleaseFelectAFieldFirst.Text);
                dataGridView.Rows[e.RowIndex].SetValues(new object[] { null, Core.SortOrder.Ascending });
                // Pushes the reset values into the cell that is still being edited, so the
                // rejected choice is not shown.
                dataGridView.RefreshEdit();
                _ModifiedByRefresh = false;

                return;
            }

            dataGridView.AllowUserToAddRows = true;
            dataGridView.Rows[e.RowIndex].ErrorText = null;
            UpdateSortKeys();
        }


        /// <summary>
        /// Columns are recreated on every refresh because the field column's kind depends on the
        /// current layout. Column 0 is the field and column 1 the sort order; UpdateSortKeys and
        /// CellValueChanged rely on that order.
        /// </summary>
        private void BuildGrid()
        {
            dataGridView.Columns.Clear();
            // A layout with referenced or child entries gets a path picker. A flat layout gets a
            // plain list of output field names.
            if (CurrentInstance.Layout.Referenced.Count > 0 || CurrentInstance.Layout.Children.Count > 0)
                dataGridView.Columns.Add(GetTreeColumn());
            else
                dataGridView.Columns.Add(GetFlatColumn());

            var sortColumn = new DataGridViewComboBoxColumn();
            sortColumn = (DataGridViewComboBoxColumn)SetColumnFormatting(sortColumn, _SortOrder, typeof(string), 1);
            sortColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // The grid cells show these localized strings. FillGrid stores SortOrder.ToString()
            // values in the same cells.
            sortColumn.DataSource = new[] { Strings.Ascending, Strings.Descending };
            dataGridView.Columns.Add(sortColumn);
        }

        protected DataGridViewColumn GetTreeColumn()
        {
            var col = new RulePathComboColumn();
            col = (RulePathComboColumn)SetColumnFormatting(col, _FieldName, typeof(string));
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // The column gets an interpreter with the layout declared under the layout's own name,
            // as the root for the field paths it offers.
            var interpreter = new NetInterpreter(false);
            interpreter.Declare(CurrentInstance.Layout.Name, CurrentInstance.Layout, true);
            col.Interpreter = interpreter;
            return col;
        }

        protected DataGridViewColumn GetFlatColumn()
        {
            var col = new DataGridViewComboBoxColumn();
            col = (DataGridViewComboBoxColumn)SetColumnFormatting(col, _FieldName, typeof(string));
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            col.DataSource = GetFields();
            return col;
        }

        /// <summary>
        /// Returns an empty list when there is no OutboundMeta, which leaves the field drop-down
        /// empty.
        /// </summary>
        private System.Collections.Generic.List<string> GetFields()
        {
            var fields = new System.Collections.Generic.List<string>();
            if (CurrentInstance.OutboundMeta != null)
            {
                foreach (var field in CurrentInstance.OutboundMeta.Elements)
                {
                    fields.Add(field.Name);
                }
            }

            return fields;
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // Rows.Clear raises RowsRemoved. Without the guard, UpdateSortKeys would empty
            // SortKeys from the cleared grid before FillGrid reads them. Setting Checked would
            // also write the same values straight back.
            _ModifiedByRefresh = true;
            BuildGrid();
            FillGrid();
            checkBoxDistinctOnly.Checked = CurrentInstance.DistinctValuesOnly;
            checkBoxCaseSensitive.Checked = CurrentInstance.IsCaseSensitive;
            // The box is shown checked when IsNullHighest is false.
            // checkBoxNullHighest_CheckedChanged inverts it back the same way.
            checkBoxNullHighest.Checked = !CurrentInstance.IsNullHighest;
            _ModifiedByRefresh = false;
        }

        private void FillGrid()
        {
            dataGridView.Rows.Clear();
            foreach (var key in CurrentInstance.SortKeys)
            {
                dataGridView.Rows.Add(new object[] { key.FieldName, key.SortOrder.ToString() });
            }
        }

        private void checkBoxDistinctOnly_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            CurrentInstance.DistinctValuesOnly = checkBoxDistinctOnly.Checked;
        }

        private void checkBoxNullHighest_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            // Checked means nulls are not highest, matching the inverted load in RefreshView.
            CurrentInstance.IsNullHighest = !checkBoxNullHighest.Checked;
        }

        private void checkBoxCaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            CurrentInstance.IsCaseSensitive = checkBoxCaseSensitive.Checked;
        }
        /// <summary>
        /// Lays out a top group box holding the three check boxes and wires their handlers, with
        /// the grid filling the rest. The grid handlers are attached in the constructor after this
        /// runs.
        /// </summary>
        private void InitializeComponent()
        {
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.checkBoxNullHighest = new System.Windows.Forms.CheckBox();
			this.checkBoxCaseSensitive = new System.Windows.Forms.CheckBox();
			this.checkBoxDistinctOnly = new System.Windows.Forms.CheckBox();
			this.dataGridView = new Selmerel.WindowsControls.SelmerelDataGridView();
			this.groupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.checkBoxNullHighest);
			this.groupBox.Controls.Add(this.checkBoxCaseSensitive);
			this.groupBox.Controls.Add(this.checkBoxDistinctOnly);
			this.groupBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox.Location = new System.Drawing.Point(0, 0);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(428, 70);
			this.groupBox.TabIndex = 0;
			this.groupBox.TabStop = false;
			// 
			// checkBoxNullHighest
			// 
			this.checkBoxNullHighest.AutoEllipsis = true;
			this.checkBoxNullHighest.Location = new System.Drawing.Point(178, 20);
			this.checkBoxNullHighest.Name = "checkBoxNullHighest";
			this.checkBoxNullHighest.Size = new System.Drawing.Size(215, 17);
			this.checkBoxNullHighest.TabIndex = 2;
			this.checkBoxNullHighest.Text = "Treat Null as the Lowest Value";
			this.checkBoxNullHighest.UseVisualStyleBackColor = true;
			this.checkBoxNullHighest.CheckedChanged += new System.EventHandler(this.checkBoxNullHighest_CheckedChanged);
			this.checkBoxDistinctOnly.CheckedChanged += new System.EventHandler(this.checkBoxDistinctOnly_CheckedChanged);
			this.checkBoxCaseSensitive.AutoEllipsis = true;
			this.checkBoxCaseSensitive.Location = new System.Drawing.Point(7, 43);
			this.checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
			this.checkBoxCaseSensitive.Size = new System.Drawing.Size(146, 17);
			this.checkBoxCaseSensitive.TabIndex = 1;
			this.checkBoxCaseSensitive.Text = "Case Sensitive";
			this.checkBoxCaseSensitive.UseVisualStyleBackColor = true;
			this.checkBoxDistinctOnly.AutoEllipsis = true;
			this.checkBoxDistinctOnly.Location = new System.Drawing.Point(7, 20);
			this.checkBoxDistinctOnly.Name = "checkBoxDistinctOnly";
			this.checkBoxDistinctOnly.Size = new System.Drawing.Size(165, 17);
			this.checkBoxDistinctOnly.TabIndex = 0;
			this.checkBoxDistinctOnly.Text = "Return Distinct Values Only";
			this.checkBoxDistinctOnly.UseVisualStyleBackColor = true;
			this.checkBoxCaseSensitive.CheckedChanged += new System.EventHandler(this.checkBoxCaseSensitive_CheckedChanged);
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToResizeRows = false;
			dataGridViewCellStyle14.BackColor = System.Drawing.Color.WhiteSmoke;
			this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle14;
			this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle15.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle15.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle15.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle15.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle15.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle15;
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle16.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle16.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle16.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle16.NullValue = null;
			dataGridViewCellStyle16.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle16.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle16.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridView.DefaultCellStyle = dataGridViewCellStyle16;
			this.dataGridView.DisplayDeleteCommand = true;
			this.dataGridView.DisplayNullValues = false;
			this.dataGridView.DisplayRowNumbers = false;
			this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView.GridColor = System.Drawing.Color.LightGray;
			this.dataGridView.Location = new System.Drawing.Point(0, 70);
			this.dataGridView.MRUTag = null;
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle17.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle17.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle17.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle17.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle17.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle17.SelectionForeColor = System.Drawing.Color.White;
			dataGridViewCellStyle17.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle17;
			this.dataGridView.RowHeadersWidth = 38;
			this.dataGridView.ShowCellToolTips = false;
			this.dataGridView.Size = new System.Drawing.Size(428, 262);
			this.dataGridView.TabIndex = 1;
			// 
			// SortEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.dataGridView);
			this.Controls.Add(this.groupBox);
			this.Name = "SortEditorControl";
			this.Size = new System.Drawing.Size(428, 332);
			this.groupBox.ResumeLayout(false);
			this.groupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.ResumeLayout(false);

        }

        /// <summary>
        /// Replaces the fixed check box captions set in InitializeComponent with localized text.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            checkBoxDistinctOnly.Text = Localizable.Controls.SortEditorControl_checkBoxDistinctOnly_Text;
            checkBoxCaseSensitive.Text = Localizable.Controls.SortEditorControl_checkBoxCaseSensitive_Text;
            checkBoxNullHighest.Text = Localizable.Controls.SortEditorControl_checkBoxNullHighest_Text;
        }
    }
}
