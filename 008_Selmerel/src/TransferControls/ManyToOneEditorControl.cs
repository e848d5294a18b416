/*
 * Edits a DataflowItemDataDenormalize. It offers two modes: sequence-based groups with a group
 * count and a sort option, or pivot-value groups driven by a one-column grid of values. It also
 * offers a multi-select list of key fields taken from the layout's meta elements. RefreshView
 * copies the model into the controls while _ModifiedByRefresh is set, so the handlers below do not
 * write those programmatic changes back. After refresh, each control's change handler writes the
 * user's edit straight into CurrentInstance, and every grid edit rebuilds PivotFieldValues through
 * UpdateKeys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class ManyToOneEditorControl : BaseDataFlowItemEditorControl
    {
        /// <summary>
        /// Localized header text, used as the column name in BuildGrid and as the cell lookup key
        /// in UpdateKeys, so both read the same column.
        /// </summary>
        private string _DriverFieldValue = Localizable.Strings.DriverFieldValue;
        /// <summary>
        /// All four grid events below end in UpdateKeys. A user delete can raise both
        /// UserDeletedRow and RowsRemoved, which is harmless because UpdateKeys rebuilds the list
        /// from scratch.
        /// </summary>
        public ManyToOneEditorControl()
        {
            InitializeComponent();
            dataGridView.CellValueChanged += dataGridView_CellValueChanged;
            dataGridView.UserAddedRow += dataGridView_UserAddedRow;
            dataGridView.UserDeletedRow += dataGridView_UserDeletedRow;
            dataGridView.RowsRemoved += dataGridView_RowsRemoved;
        }

        private void dataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            UpdateKeys();
        }

        /// <summary>
        /// Explicit cast of the base Action, so it throws InvalidCastException if this editor is
        /// given any other item type.
        /// </summary>
        private DataflowItemDataDenormalize CurrentInstance
        {
            get { return (DataflowItemDataDenormalize)Action; }
        }

        private void dataGridView_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
            UpdateKeys();
        }

        /// <summary>
        /// Replaces PivotFieldValues with the non-empty formatted values of every grid row, in row
        /// order; duplicates are kept. For example, rows "A", "", "B" give ["A", "B"]. The guard
        /// matters because FillGrid's Rows.Clear raises RowsRemoved, and without it the stored
        /// values would be wiped before FillGrid could copy them into the grid.
        /// </summary>
        private void UpdateKeys()
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.PivotFieldValues.Clear();

            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                var pivotElementCell = row.Cells[_DriverFieldValue];
                var pivotElementValue = pivotElementCell.FormattedValue;

                if (pivotElementValue != null && !string.IsNullOrEmpty(pivotElementValue.ToString()))
                {
                    CurrentInstance.PivotFieldValues.Add(pivotElementValue.ToString());
                }
            }
        }

        private void checkBoxSort_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.SortInput = checkBoxSort.Checked;
        }

        private void numericUpDownGroups_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            CurrentInstance.NumberOfGroups = (int)numericUpDownGroups.Value;
        }

        private void radioButtonSequenceBased_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            HandleDenormalizeTypeChanged();
        }

        /// <summary>
        /// Both radio handlers land here, and the stored type is always derived from
        /// radioButtonSequenceBased.Checked. When the selection moves and both buttons raise
        /// CheckedChanged, each call therefore stores the same value.
        /// </summary>
        private void HandleDenormalizeTypeChanged()
        {
            checkBoxSort.Enabled = CurrentInstance.DenormalizeType == DenormalizeType.SequenceBased;

            HandleEnableDisable();

            CurrentInstance.DenormalizeType = radioButtonSequenceBased.Checked
                ? DenormalizeType.SequenceBased
                : DenormalizeType.PivotValueBased;
        }

        /// <summary>
        /// Sequence mode enables the group count, and pivot-value mode shows the driver value grid.
        /// </summary>
        private void HandleEnableDisable()
        {
            numericUpDownGroups.Enabled = CurrentInstance.DenormalizeType == DenormalizeType.SequenceBased;
            dataGridView.Visible = CurrentInstance.DenormalizeType == DenormalizeType.PivotValueBased;
        }

        private void radioButtonValueBased_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            HandleDenormalizeTypeChanged();
        }

        private void MarkCheckedItemsInKeysList()
        {
            multiSelectDropDownButtonForKeys.Items.CheckedItems = CurrentInstance.KeyFieldNames;
            multiSelectDropDownButtonForKeys.RefreshView();
        }

        private void PopulateKeysList()
        {
            // Offers one entry per element of the meta built from the current layout, in element
            // order.
            multiSelectDropDownButtonForKeys.Items.DropDownItems =
                GetFieldNames(MetaObjectBuilder.Build(CurrentInstance.Layout.Meta, null));
            multiSelectDropDownButtonForKeys.RefreshView();
        }

        /// <summary>
        /// Returns an empty list for a meta with no elements, and keeps duplicate names.
        /// </summary>
        private List<string> GetFieldNames(MetaObject meta)
        {
            List<string> names = new List<string>();
            foreach (MetaElement element in meta.Elements)
            {
                names.Add(element.Name);
            }

            return names;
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
        /// Rebuilds the single filled text column; FillGrid needs this column to exist before it
        /// adds rows.
        /// </summary>
        private void BuildGrid()
        {
            dataGridView.Columns.Clear();

            var dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn = (DataGridViewTextBoxColumn)SetColumnFormatting(dataGridViewTextBoxColumn,
               _DriverFieldValue, typeof(string), 0);
            dataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridView.Columns.Add(dataGridViewTextBoxColumn);
        }

        /// <summary>
        /// BuildGrid runs before FillGrid, and the key items are loaded before the stored key names
        /// are marked as checked.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();
            _ModifiedByRefresh = true;

            BuildGrid();
            FillGrid();
            PopulateKeysList();
            MarkCheckedItemsInKeysList();

            radioButtonSequenceBased.Checked = CurrentInstance.DenormalizeType == DenormalizeType.SequenceBased;
            radioButtonValueBased.Checked = CurrentInstance.DenormalizeType == DenormalizeType.PivotValueBased;

            // NumericUpDown throws ArgumentOutOfRangeException outside Minimum 1 and the default
            // Maximum of 100, so a stored NumberOfGroups of 0 or 101 fails here.
            numericUpDownGroups.Value = CurrentInstance.NumberOfGroups;

            HandleEnableDisable();
            checkBoxSort.Checked = CurrentInstance.SortInput;
            checkBoxSort.Enabled = CurrentInstance.DenormalizeType == DenormalizeType.SequenceBased;

            // Cleared last so that every control set above stays unreported to the model.
            _ModifiedByRefresh = false;
        }

        private void FillGrid()
        {
            dataGridView.Rows.Clear();

            foreach (string fieldValue in CurrentInstance.PivotFieldValues)
            {
                dataGridView.Rows.Add(fieldValue);
            }
        }

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            Selmerel.WindowsControls.MultiSelectItems multiSelectItems1 = new Selmerel.WindowsControls.MultiSelectItems();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManyToOneEditorControl));
            this.dataGridView = new Selmerel.WindowsControls.SelmerelDataGridView();
            this.label1 = new System.Windows.Forms.Label();
            this.multiSelectDropDownButtonForKeys = new Selmerel.WindowsControls.MultiSelectDropDown(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.numericUpDownGroups = new System.Windows.Forms.NumericUpDown();
            this.labelGroups = new System.Windows.Forms.Label();
            this.radioButtonValueBased = new System.Windows.Forms.RadioButton();
            this.radioButtonSequenceBased = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxSort = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGroups)).BeginInit();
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
            this.dataGridView.Location = new System.Drawing.Point(0, 161);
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
            this.dataGridView.Size = new System.Drawing.Size(470, 296);
            this.dataGridView.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(3, 96);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 21);
            this.label1.TabIndex = 4;
            this.label1.Text = "Select Keys :";
            // 
            // multiSelectDropDownButtonForKeys
            // 
            this.multiSelectDropDownButtonForKeys.BackColor = System.Drawing.SystemColors.Window;
            this.multiSelectDropDownButtonForKeys.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button3D;
            this.multiSelectDropDownButtonForKeys.Items = multiSelectItems1;
            this.multiSelectDropDownButtonForKeys.Location = new System.Drawing.Point(78, 92);
            this.multiSelectDropDownButtonForKeys.Name = "multiSelectDropDownButtonForKeys";
            this.multiSelectDropDownButtonForKeys.PopupItemKey = "checkedListBoxKeys";
            this.multiSelectDropDownButtonForKeys.Size = new System.Drawing.Size(290, 21);
            this.multiSelectDropDownButtonForKeys.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.multiSelectDropDownButtonForKeys.ShowOutline = true;
            this.multiSelectDropDownButtonForKeys.TabIndex = 5;
            this.multiSelectDropDownButtonForKeys.Text = "No fields selected";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.checkBoxSort);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.multiSelectDropDownButtonForKeys);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(470, 161);
            this.panel1.TabIndex = 6;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.numericUpDownGroups);
            this.groupBox1.Controls.Add(this.labelGroups);
            this.groupBox1.Controls.Add(this.radioButtonValueBased);
            this.groupBox1.Controls.Add(this.radioButtonSequenceBased);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(470, 86);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            // 
            // numericUpDownGroups
            // 
            this.numericUpDownGroups.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownGroups.Location = new System.Drawing.Point(147, 35);
            this.numericUpDownGroups.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownGroups.Name = "numericUpDownGroups";
            this.numericUpDownGroups.Size = new System.Drawing.Size(72, 20);
            this.numericUpDownGroups.TabIndex = 3;
            this.numericUpDownGroups.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownGroups.ValueChanged += new System.EventHandler(this.numericUpDownGroups_ValueChanged);
            // 
            // labelGroups
            // 
            this.labelGroups.AutoEllipsis = true;
            this.labelGroups.BackColor = System.Drawing.SystemColors.Window;
            this.labelGroups.Location = new System.Drawing.Point(22, 37);
            this.labelGroups.Name = "labelGroups";
            this.labelGroups.Size = new System.Drawing.Size(119, 18);
            this.labelGroups.TabIndex = 2;
            this.labelGroups.Text = "Number of Groups";
            // 
            // radioButtonValueBased
            // 
            this.radioButtonValueBased.AutoEllipsis = true;
            this.radioButtonValueBased.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonValueBased.Location = new System.Drawing.Point(7, 57);
            this.radioButtonValueBased.Name = "radioButtonValueBased";
            this.radioButtonValueBased.Size = new System.Drawing.Size(457, 23);
            this.radioButtonValueBased.TabIndex = 1;
            this.radioButtonValueBased.TabStop = true;
            this.radioButtonValueBased.Text = "Create Groups Based on Values in the Driver Fields Table Below";
            this.radioButtonValueBased.UseVisualStyleBackColor = false;
            this.radioButtonValueBased.CheckedChanged += new System.EventHandler(this.radioButtonValueBased_CheckedChanged);
            // 
            // radioButtonSequenceBased
            // 
            this.radioButtonSequenceBased.AutoEllipsis = true;
            this.radioButtonSequenceBased.BackColor = System.Drawing.SystemColors.Window;
            this.radioButtonSequenceBased.Location = new System.Drawing.Point(7, 13);
            this.radioButtonSequenceBased.Name = "radioButtonSequenceBased";
            this.radioButtonSequenceBased.Size = new System.Drawing.Size(328, 21);
            this.radioButtonSequenceBased.TabIndex = 0;
            this.radioButtonSequenceBased.TabStop = true;
            this.radioButtonSequenceBased.Text = "Create Groups Based on Sequence";
            this.radioButtonSequenceBased.UseVisualStyleBackColor = false;
            this.radioButtonSequenceBased.CheckedChanged += new System.EventHandler(this.radioButtonSequenceBased_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label2.Location = new System.Drawing.Point(22, 139);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(439, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "(Check this option only when the incoming data is not already sorted)";
            // 
            // checkBoxSort
            // 
            this.checkBoxSort.AutoEllipsis = true;
            this.checkBoxSort.BackColor = System.Drawing.SystemColors.Window;
            this.checkBoxSort.Location = new System.Drawing.Point(6, 120);
            this.checkBoxSort.Name = "checkBoxSort";
            this.checkBoxSort.Size = new System.Drawing.Size(198, 20);
            this.checkBoxSort.TabIndex = 6;
            this.checkBoxSort.Text = "Sort Input";
            this.checkBoxSort.UseVisualStyleBackColor = false;
            this.checkBoxSort.CheckedChanged += new System.EventHandler(this.checkBoxSort_CheckedChanged);
            // 
            // ManyToOneEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.panel1);
            this.Name = "ManyToOneEditorControl";
            this.Size = new System.Drawing.Size(470, 457);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGroups)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label1.Text = Localizable.Controls.ManyToOneEditorControl_label1_Text;
            multiSelectDropDownButtonForKeys.PopupItemKey = Localizable.Controls.ManyToOneEditorControl_multiSelectDropDownButtonForKeys_PopupItemKey;
            // The placeholder text is replaced only when nothing is checked, so text showing
            // selected keys is left as it is.
            if (multiSelectDropDownButtonForKeys.Items.CheckedItems.Count == 0)
            {
                multiSelectDropDownButtonForKeys.Text = Localizable.Controls.ManyToOneEditorControl_multiSelectDropDownButtonForKeys_Text;
            }

            labelGroups.Text = Localizable.Controls.ManyToOneEditorControl_labelGroups_Text;
            radioButtonValueBased.Text = Localizable.Controls.ManyToOneEditorControl_radioButtonValueBased_Text;
            radioButtonSequenceBased.Text = Localizable.Controls.ManyToOneEditorControl_radioButtonSequenceBased_Text;
            label2.Text = Localizable.Controls.ManyToOneEditorControl_label2_Text;
            checkBoxSort.Text = Localizable.Controls.ManyToOneEditorControl_checkBoxSort_Text;
        }

        #region Private Fields

        private Selmerel.WindowsControls.SelmerelDataGridView dataGridView;
        private System.Windows.Forms.Label label1;
        private Selmerel.WindowsControls.MultiSelectDropDown multiSelectDropDownButtonForKeys;
        private Panel panel1;
        private CheckBox checkBoxSort;
        private NumericUpDown numericUpDownGroups;
        private RadioButton radioButtonValueBased;
        private RadioButton radioButtonSequenceBased;
        private Label label2;
        private Label labelGroups;
        private GroupBox groupBox1;

        #endregion
    }
}
