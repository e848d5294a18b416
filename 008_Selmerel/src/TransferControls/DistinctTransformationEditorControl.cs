/*
 * Editor panel for a distinct dataflow item. The grid lists key field names, two check boxes set
 * case sensitivity and a duplicates output, and three radio buttons choose how input ordering is
 * handled. RefreshView copies the item into the controls while _ModifiedByRefresh is raised, and
 * the event handlers write user edits back to the item cast from Action. The grid column is
 * rebuilt on every refresh: a path combo when the layout has referenced or child layouts,
 * otherwise a combo of the layout's field names.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class DistinctTransformationEditorControl : BaseDataFlowItemEditorControl
    {
        private CheckBox checkBoxAddDuplicatePort;
        private CheckBox checkBoxIsCaseSensitive;
        private SelmerelDataGridView dataGridView;
        private GroupBox groupBox;
        private GroupBox groupBox1;
        private Label label1;
        private RadioButton radioButtonPresorted;
        private RadioButton radioButtonSortInput;
        private RadioButton radioButtonUnsorted;
        /// <summary>
        /// Names the single grid column and is also the key for reading each row's cell, so the
        /// columns built by BuildGrid and the lookup in UpdateKeys must agree on it.
        /// </summary>
        private string _FieldName = Localizable.Strings.KeyField;

        public DistinctTransformationEditorControl()
        {
            InitializeComponent();
            dataGridView.CellValueChanged += dataGridView_CellValueChanged;
            dataGridView.UserAddedRow += dataGridView_UserAddedRow;
            dataGridView.UserDeletedRow += dataGridView_UserDeletedRow;
            dataGridView.RowsRemoved += dataGridView_RowsRemoved;
            radioButtonPresorted.CheckedChanged += radioButtonPresorted_CheckedChanged;
            radioButtonSortInput.CheckedChanged += radioButtonSortInput_CheckedChanged;
            radioButtonUnsorted.CheckedChanged += radioButtonUnsorted_CheckedChanged;
        }

        /// <summary>
        /// Casts Action on each access, so an Action of any other type throws InvalidCastException
        /// here.
        /// </summary>
        private DataflowItemDataDistinct CurrentInstance
        {
            get { return (DataflowItemDataDistinct)Action; }
        }

        private void radioButtonUnsorted_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateSortOptions();
        }

        private void radioButtonSortInput_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateSortOptions();
        }

        private void radioButtonPresorted_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateSortOptions();
        }

        /// <summary>
        /// Maps three buttons onto two flags: presorted sets IsInputSorted true and SortInput
        /// false, sort-input sets the reverse, and unsorted clears both. It has no
        /// _ModifiedByRefresh check, so it also runs while RefreshSortOptions sets a button.
        /// </summary>
        private void UpdateSortOptions()
        {
            if (radioButtonPresorted.Checked)
            {
                CurrentInstance.IsInputSorted = true;
                CurrentInstance.SortInput = false;
            }
            else if (radioButtonUnsorted.Checked)
            {
                CurrentInstance.IsInputSorted = false;
                CurrentInstance.SortInput = false;
            }
            else if (radioButtonSortInput.Checked)
            {
                CurrentInstance.SortInput = true;
                CurrentInstance.IsInputSorted = false;
            }
        }

        /// <summary>
        /// IsInputSorted takes precedence over SortInput: an item with both true shows presorted,
        /// and the UpdateSortOptions call that follows sets SortInput to false.
        /// </summary>
        private void RefreshSortOptions()
        {
            if (CurrentInstance.IsInputSorted)
            {
                radioButtonPresorted.Checked = true;
            }
            else if (CurrentInstance.SortInput)
            {
                radioButtonSortInput.Checked = true;
            }
            else
            {
                radioButtonUnsorted.Checked = true;
            }
        }

        private void dataGridView_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            UpdateKeys();
        }

        private void dataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            UpdateKeys();
        }
        
        /// <summary>
        /// Rebuilds KeyFieldNames from scratch on every grid change, in row order, skipping rows
        /// whose formatted value is empty; rows Id, empty, Name give the list Id, Name. Duplicate
        /// names are kept. It is skipped during RefreshView so that clearing and refilling the grid
        /// does not wipe the list FillGrid is reading.
        /// </summary>
        private void UpdateKeys()
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            CurrentInstance.KeyFieldNames.Clear();
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (!string.IsNullOrEmpty(row.Cells[_FieldName].FormattedValue.ToString()))
                {
                    CurrentInstance.KeyFieldNames.Add(row.Cells[_FieldName].FormattedValue.ToString());
                }
            }
        }

        private void dataGridView_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
            UpdateKeys();
        }

        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            UpdateKeys();
        }

        /// <summary>
        /// A layout with any referenced or child layouts gets a path column; a flat layout gets a
        /// combo listing its own field names.
        /// </summary>
        private void BuildGrid()
        {
            dataGridView.Columns.Clear();
            if (CurrentInstance.Layout.Referenced.Count > 0 || CurrentInstance.Layout.Children.Count > 0)
            {
                dataGridView.Columns.Add(GetTreeColumn());
            }
            else
            {
                dataGridView.Columns.Add(GetFlatColumn());
            }
        }

        protected DataGridViewColumn GetTreeColumn()
        {
            var column = new RulePathComboColumn();
            column = (RulePathComboColumn)SetColumnFormatting(column, _FieldName, typeof(string), 0);
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // A fresh interpreter declares the current layout under the layout's own name and is
            // handed to the column.
            var interpreter = new NetInterpreter(false);
            interpreter.Declare(CurrentInstance.Layout.Name, CurrentInstance.Layout, true);
            column.Interpreter = interpreter;
            return column;
        }

        protected DataGridViewColumn GetFlatColumn()
        {
            var column = new DataGridViewComboBoxColumn();
            column = (DataGridViewComboBoxColumn)SetColumnFormatting(column, _FieldName, typeof(string), 0);
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            column.DataSource = GetFields();
            return column;
        }

        /// <summary>
        /// Returns an empty list when there is no layout, so the combo then offers no choices.
        /// </summary>
        private List<string> GetFields()
        {
            var fields = new List<string>();
            if (CurrentInstance.Layout != null)
            {
                foreach (var layoutField in CurrentInstance.Layout.Fields)
                {
                    fields.Add(layoutField.Name);
                }
            }
            return fields;
        }

        /// <summary>
        /// Order matters here. The flag is raised before the grid is rebuilt and filled, because
        /// grid changes raise the events that call UpdateKeys. It is lowered only after the check
        /// boxes and radio buttons have been set.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;
            BuildGrid();
            FillGrid();
            checkBoxIsCaseSensitive.Checked = CurrentInstance.IsCaseSensitive;
            checkBoxAddDuplicatePort.Checked = CurrentInstance.AddDuplicatePort;
            RefreshSortOptions();
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Each stored key name becomes one single-cell row, in stored order.
        /// </summary>
        private void FillGrid()
        {
            dataGridView.Rows.Clear();
            foreach (var keyFieldName in CurrentInstance.KeyFieldNames)
            {
                dataGridView.Rows.Add(new object[] { keyFieldName });
            }
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView = new Selmerel.WindowsControls.SelmerelDataGridView();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.radioButtonUnsorted = new System.Windows.Forms.RadioButton();
            this.radioButtonSortInput = new System.Windows.Forms.RadioButton();
            this.radioButtonPresorted = new System.Windows.Forms.RadioButton();
            this.checkBoxAddDuplicatePort = new System.Windows.Forms.CheckBox();
            this.checkBoxIsCaseSensitive = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.groupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView.DisplayDeleteCommand = true;
            this.dataGridView.DisplayNullValues = false;
            this.dataGridView.DisplayRowNumbers = false;
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView.GridColor = System.Drawing.Color.LightGray;
            this.dataGridView.Location = new System.Drawing.Point(0, 133);
            this.dataGridView.MRUTag = null;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView.RowHeadersWidth = 38;
            this.dataGridView.ShowCellToolTips = false;
            this.dataGridView.Size = new System.Drawing.Size(440, 225);
            this.dataGridView.TabIndex = 3;
            // 
            // groupBox
            // 
            this.groupBox.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox.Controls.Add(this.groupBox1);
            this.groupBox.Controls.Add(this.checkBoxAddDuplicatePort);
            this.groupBox.Controls.Add(this.checkBoxIsCaseSensitive);
            this.groupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox.Location = new System.Drawing.Point(0, 0);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(440, 133);
            this.groupBox.TabIndex = 2;
            this.groupBox.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.radioButtonUnsorted);
            this.groupBox1.Controls.Add(this.radioButtonSortInput);
            this.groupBox1.Controls.Add(this.radioButtonPresorted);
            this.groupBox1.Location = new System.Drawing.Point(4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(229, 123);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Data Ordering";
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label1.Location = new System.Drawing.Point(6, 86);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(217, 17);
            this.label1.TabIndex = 3;
            this.label1.Text = "(Suitable for small data sets)";
            // 
            // radioButtonUnsorted
            // 
            this.radioButtonUnsorted.AutoEllipsis = true;
            this.radioButtonUnsorted.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonUnsorted.Location = new System.Drawing.Point(7, 65);
            this.radioButtonUnsorted.Name = "radioButtonUnsorted";
            this.radioButtonUnsorted.Size = new System.Drawing.Size(216, 21);
            this.radioButtonUnsorted.TabIndex = 2;
            this.radioButtonUnsorted.TabStop = true;
            this.radioButtonUnsorted.Text = "Work with Unsorted Data";
            this.radioButtonUnsorted.UseVisualStyleBackColor = false;
            // 
            // radioButtonSortInput
            // 
            this.radioButtonSortInput.AutoEllipsis = true;
            this.radioButtonSortInput.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonSortInput.Location = new System.Drawing.Point(7, 44);
            this.radioButtonSortInput.Name = "radioButtonSortInput";
            this.radioButtonSortInput.Size = new System.Drawing.Size(216, 18);
            this.radioButtonSortInput.TabIndex = 1;
            this.radioButtonSortInput.TabStop = true;
            this.radioButtonSortInput.Text = "Sort Incoming Data";
            this.radioButtonSortInput.UseVisualStyleBackColor = false;
            // 
            // radioButtonPresorted
            // 
            this.radioButtonPresorted.AutoEllipsis = true;
            this.radioButtonPresorted.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonPresorted.Location = new System.Drawing.Point(7, 20);
            this.radioButtonPresorted.Name = "radioButtonPresorted";
            this.radioButtonPresorted.Size = new System.Drawing.Size(216, 21);
            this.radioButtonPresorted.TabIndex = 0;
            this.radioButtonPresorted.TabStop = true;
            this.radioButtonPresorted.Text = "Data is Presorted on Key Fields";
            this.radioButtonPresorted.UseVisualStyleBackColor = false;
            // 
            // checkBoxAddDuplicatePort
            // 
            this.checkBoxAddDuplicatePort.AutoEllipsis = true;
            this.checkBoxAddDuplicatePort.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxAddDuplicatePort.Location = new System.Drawing.Point(245, 48);
            this.checkBoxAddDuplicatePort.Name = "checkBoxAddDuplicatePort";
            this.checkBoxAddDuplicatePort.Size = new System.Drawing.Size(189, 17);
            this.checkBoxAddDuplicatePort.TabIndex = 2;
            this.checkBoxAddDuplicatePort.Text = "Add Duplicates Output";
            this.checkBoxAddDuplicatePort.UseVisualStyleBackColor = false;
            this.checkBoxAddDuplicatePort.CheckedChanged += new System.EventHandler(this.checkBoxAddDuplicatePort_CheckedChanged_1);
            // 
            // checkBoxIsCaseSensitive
            // 
            this.checkBoxIsCaseSensitive.AutoEllipsis = true;
            this.checkBoxIsCaseSensitive.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxIsCaseSensitive.Location = new System.Drawing.Point(245, 19);
            this.checkBoxIsCaseSensitive.Name = "checkBoxIsCaseSensitive";
            this.checkBoxIsCaseSensitive.Size = new System.Drawing.Size(189, 23);
            this.checkBoxIsCaseSensitive.TabIndex = 1;
            this.checkBoxIsCaseSensitive.Text = "Case sensitive";
            this.checkBoxIsCaseSensitive.UseVisualStyleBackColor = false;
            this.checkBoxIsCaseSensitive.CheckedChanged += new System.EventHandler(this.checkBoxIsCaseSensitive_CheckedChanged_1);
            // 
            // DistinctTransformationEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.groupBox);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "DistinctTransformationEditorControl";
            this.Size = new System.Drawing.Size(440, 358);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.groupBox.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void checkBoxIsCaseSensitive_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            CurrentInstance.IsCaseSensitive = checkBoxIsCaseSensitive.Checked;
        }

        private void checkBoxAddDuplicatePort_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            CurrentInstance.AddDuplicatePort = checkBoxAddDuplicatePort.Checked;
        }

        /// <summary>
        /// Localize winform strings in current control
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            checkBoxAddDuplicatePort.Text = Localizable.Controls.DistinctTransformationEditorControl_checkBoxAddDuplicatePort_Text;
            checkBoxIsCaseSensitive.Text = Localizable.Controls.DistinctTransformationEditorControl_checkBoxIsCaseSensitive_Text;
            groupBox1.Text = Localizable.Controls.DistinctTransformationEditorControl_groupBox1_Text;
            radioButtonPresorted.Text = Localizable.Controls.DistinctTransformationEditorControl_radioButtonPresorted_Text;
            radioButtonSortInput.Text = Localizable.Controls.DistinctTransformationEditorControl_radioButtonSortInput_Text;
            radioButtonUnsorted.Text = Localizable.Controls.DistinctTransformationEditorControl_radioButtonUnsorted_Text;
            label1.Text = Localizable.Controls.DistinctTransformationEditorControl_label1_Text;
        }

        /// <summary>
        /// Wired in InitializeComponent. Unlike UpdateKeys, it has no refresh check, so setting the
        /// box in RefreshView writes the same value back to the item.
        /// </summary>
        private void checkBoxIsCaseSensitive_CheckedChanged_1(object sender, System.EventArgs e)
        {
            CurrentInstance.IsCaseSensitive = checkBoxIsCaseSensitive.Checked;
        }

        /// <summary>
        /// Like the case-sensitive handler, it stores the box state on the item whenever it
        /// changes, including during refresh.
        /// </summary>
        private void checkBoxAddDuplicatePort_CheckedChanged_1(object sender, System.EventArgs e)
        {
            CurrentInstance.AddDuplicatePort = checkBoxAddDuplicatePort.Checked;
        }
    }
}
