/*
 * Edits the mapping sets of a one-to-many mapper that unpivots source records. A read-only grid
 * lists each set that has a driver field, with column 0 holding the set's position in
 * RecordMapper.MappingSets and column 1 its driver field name. Moving the current cell selects
 * that set on the mapper, and the mapper's set-changed event selects the matching row back. The
 * pick button opens a dialog over the source field names, hands the chosen fields to the mapper,
 * rebuilds the grid and resets the selection to set 0. A refresh flag stops the grid events from
 * writing back while the grid is being refilled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.RulesEngine;

namespace Selmerel.TransferControls
{
    public class UnpivotMapper : MapPropertiesBase
    {
        bool _Refreshing;
        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxPivotFieldGroups;
        private WindowsControls.SelmerelDataGridView dataGridViewMappingGroups;
        private Panel panelPivotGroups;
        private DataGridViewTextBoxColumn GroupIndex;
        private WindowsControls.RulePathComboColumn UnpivotFieldName;
        private WindowsControls.BitmapButton bitmapButtonUnpivotFields;

        public UnpivotMapper()
        {
            InitializeComponent();

            dataGridViewMappingGroups.CellValueChanged += dataGridViewPivotGroups_CellValueChanged;
            dataGridViewMappingGroups.CurrentCellChanged += dataGridViewPivotGroups_CurrentCellChanged;
            SelectedMappingSetChanged += UnpivotMapper_SelectedMappingSetChanged;
        }

        /// <summary>
        /// Yields null when RecordMapper is not a OneToManyMapper.
        /// </summary>
        private OneToManyMapper CurrentInstance => RecordMapper as OneToManyMapper;
        private void UnpivotMapper_SelectedMappingSetChanged(object sender, EventArgs e)
        {
            // Column 0 holds each row's set index; a set without a driver field has no row.
            foreach (DataGridViewRow row in dataGridViewMappingGroups.Rows)
            {
                // A selected set index with no row leaves every row unselected.
                row.Selected = Equals(row.Cells[0].Value, CurrentInstance.SelectedMappingSetIndex);
            }
        }

        private void dataGridViewPivotGroups_CurrentCellChanged(object sender, EventArgs e)
        {
            if (_Refreshing)
                return;

            // Set 0 and indexes beyond the mapping set count both fall back to set 0, so a click on
            // the first set and an out-of-range index act alike.
            var setIndex = Convert.ToInt32(dataGridViewMappingGroups.CurrentRow.Cells[0].Value);
            if (setIndex > 0 &&
                setIndex < RecordMapper.MappingSets.Count)
            {
                // With three sets, picking a row holding index 2 selects set 2; an index of 3
                // would fall back to 0.
                CurrentInstance.SelectedMappingSetIndex = setIndex;
            }
            else
            {
                CurrentInstance.SelectedMappingSetIndex = 0;
            }

            // Raised even when the selected index did not change.
            RecordMapper.RaiseMapperModified();
        }


        private void dataGridViewPivotGroups_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_Refreshing)
                return;

            // Only column 1 carries the driver field; the target set is found through the index in
            // column 0, not the row position, since empty sets have no row.
            if(dataGridViewMappingGroups.CurrentCell.ColumnIndex == 1)
            {
                RecordMapper.MappingSets[Convert.ToInt32(dataGridViewMappingGroups.CurrentRow.Cells[0].Value)].DriverFieldName = Convert.ToString(dataGridViewMappingGroups.CurrentCell.Value);
                RecordMapper.RaiseMapperModified();
            }
        }

        protected override void RefreshView()
        {
            if (RecordMapper == null)
                return;

            // Clearing and adding rows can fire the grid's cell events; the flag makes both
            // handlers return until the rebuild is done.
            _Refreshing = true;
            
            FillMappingSetGrid();

            _Refreshing = false;
        }

        private void FillMappingSetGrid()
        {
            // The combo column offers paths from an interpreter that has the source metadata
            // declared under its own name.
            var runInterpreter = new NetInterpreter(false); 
            runInterpreter.Declare(RecordMapper.SourceMeta.Name, RecordMapper.SourceMeta, true);
            UnpivotFieldName.Interpreter = runInterpreter;
            dataGridViewMappingGroups.Rows.Clear();

            // For sets ["", "Q1", "Q2"] the grid gets rows (1, Q1) and (2, Q2); set 0 has no
            // driver and gets no row.
            for (int i = 0; i < RecordMapper.MappingSets.Count; i++)
            {
                var set = RecordMapper.MappingSets[i];

                if (String.IsNullOrEmpty(set.DriverFieldName))
                    continue;

                dataGridViewMappingGroups.Rows.Add(new object[] { i, set.DriverFieldName});
            }
        }

        /// <summary>
        /// Names of every element of the source path's metadata, which the dialog offers as
        /// candidates.
        /// </summary>
        private List<string> GetSourceFieldNames()
        {
            var retval = new List<string>();

            foreach (var element in RecordMapper.SourcePath.Meta.Elements)
            {
                retval.Add(element.Name);
            }

            return retval;

        }

        /// <summary>
        /// Applies the same filter as FillMappingSetGrid, so the dialog starts from exactly the
        /// fields shown in the grid, in set order.
        /// </summary>
        private List<string> GetUnpivotFieldNames()
        {
            var retval = new List<string>();

            for (int i = 0; i < RecordMapper.MappingSets.Count; i++)
            {
                if (String.IsNullOrEmpty(RecordMapper.MappingSets[i].DriverFieldName))
                    continue;

                retval.Add(RecordMapper.MappingSets[i].DriverFieldName);
            }

            return retval;
        }

        private void bitmapButtonUnpivotFields_Click(object sender, EventArgs e)
        {
            var form = new FormGetUnpivotFields();
            form.StartPosition = FormStartPosition.CenterScreen;
            
            form.Fields = GetSourceFieldNames();
            form.UnpivotFields = GetUnpivotFieldNames(); 

            // Cancelling leaves the mapper untouched; on OK the grid is rebuilt from the modified
            // sets before set 0 is selected and the change is raised.
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                CurrentInstance.ModifyUnpivotFields(form.UnpivotFields);
                RefreshView();
                CurrentInstance.SelectedMappingSetIndex = 0;
                RecordMapper.RaiseMapperModified();
            }
        }

        protected override void LocalizeStrings()
        {
            // Runs after the base strings so the localized texts replace the designer's defaults
            // for the group box, button and both column headers.
            base.LocalizeStrings();
            this.groupBoxPivotFieldGroups.Text = Localizable.Controls.UnpivotMapper_groupBoxPivotFieldGroups_Text;
            this.bitmapButtonUnpivotFields.Text = Localizable.Controls.UnpivotMapper_bitmapButtonUnpivotFields_Text;
            this.UnpivotFieldName.HeaderText = Localizable.Controls.UnpivotMapper_UnpivotFieldName_HeaderText; 
            this.GroupIndex.HeaderText = Localizable.Controls.UnpivotMapper_GroupIndex_HeaderText; 
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            groupBoxPivotFieldGroups = new GroupBox();
            bitmapButtonUnpivotFields = new WindowsControls.BitmapButton();
            dataGridViewMappingGroups = new WindowsControls.SelmerelDataGridView();
            GroupIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            UnpivotFieldName = new WindowsControls.RulePathComboColumn();
            panelPivotGroups = new System.Windows.Forms.Panel();
            groupBoxPivotFieldGroups.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewMappingGroups).BeginInit();
            panelPivotGroups.SuspendLayout();
            SuspendLayout();
            // 
            // groupBoxPivotFieldGroups
            // 
            groupBoxPivotFieldGroups.BackColor = System.Drawing.SystemColors.Window;
            groupBoxPivotFieldGroups.Controls.Add(bitmapButtonUnpivotFields);
            groupBoxPivotFieldGroups.Controls.Add(dataGridViewMappingGroups);
            groupBoxPivotFieldGroups.Location = new System.Drawing.Point(6, 6);
            groupBoxPivotFieldGroups.Name = "groupBoxPivotFieldGroups";
            groupBoxPivotFieldGroups.Size = new System.Drawing.Size(271, 330);
            groupBoxPivotFieldGroups.TabIndex = 1;
            groupBoxPivotFieldGroups.TabStop = false;
            groupBoxPivotFieldGroups.Text = "Mapping Groups (If you specify unpivot field, mapping group will be triggered when that field contains non-null value)";
            groupBoxPivotFieldGroups.UseCompatibleTextRendering = true;
            // 
            // bitmapButtonUnpivotFields
            // 
            bitmapButtonUnpivotFields.BackColor = System.Drawing.SystemColors.Window;
            bitmapButtonUnpivotFields.DisabledImage = null;
            bitmapButtonUnpivotFields.Image = null;
            bitmapButtonUnpivotFields.Location = new System.Drawing.Point(156, 43);
            bitmapButtonUnpivotFields.Name = "bitmapButtonUnpivotFields";
            bitmapButtonUnpivotFields.Size = new System.Drawing.Size(109, 23);
            bitmapButtonUnpivotFields.TabIndex = 2;
            bitmapButtonUnpivotFields.Text = "Pick Unpivot Fields";
            bitmapButtonUnpivotFields.UseVisualStyleBackColor = false;
            bitmapButtonUnpivotFields.Click += bitmapButtonUnpivotFields_Click;
            // 
            // UnpivotFieldName
            // 
            UnpivotFieldName.HeaderText = "Unpivot Field";
            UnpivotFieldName.Name = "UnpivotFieldName";
            UnpivotFieldName.ReadOnly = true;
            UnpivotFieldName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            UnpivotFieldName.Width = 200;
            // 
            // dataGridViewMappingGroups
            // 
            dataGridViewMappingGroups.AllowUserToAddRows = false;
            dataGridViewMappingGroups.AllowUserToDeleteRows = false;
            dataGridViewMappingGroups.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewMappingGroups.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            dataGridViewMappingGroups.BackgroundColor = System.Drawing.SystemColors.Window;
            dataGridViewMappingGroups.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dataGridViewMappingGroups.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            dataGridViewMappingGroups.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewMappingGroups.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { GroupIndex, UnpivotFieldName });
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dataGridViewMappingGroups.DefaultCellStyle = dataGridViewCellStyle3;
            dataGridViewMappingGroups.DisplayNullValues = false;
            dataGridViewMappingGroups.DisplayRowNumbers = false;
            dataGridViewMappingGroups.GridColor = System.Drawing.Color.LightGray;
            dataGridViewMappingGroups.Location = new System.Drawing.Point(10, 72);
            dataGridViewMappingGroups.MRUTag = null;
            dataGridViewMappingGroups.MultiSelect = false;
            dataGridViewMappingGroups.Name = "dataGridViewMappingGroups";
            dataGridViewMappingGroups.ReadOnly = true;
            dataGridViewMappingGroups.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            dataGridViewMappingGroups.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            dataGridViewMappingGroups.RowHeadersVisible = false;
            dataGridViewMappingGroups.RowHeadersWidth = 38;
            dataGridViewMappingGroups.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridViewMappingGroups.Size = new System.Drawing.Size(255, 238);
            dataGridViewMappingGroups.TabIndex = 1;
            // 
            // GroupIndex
            // 
            GroupIndex.HeaderText = "Group";
            GroupIndex.Name = "GroupIndex";
            GroupIndex.ReadOnly = true;
            GroupIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            GroupIndex.Width = 50;
            // 
            // panelPivotGroups
            // 
            panelPivotGroups.BackColor = System.Drawing.SystemColors.Window;
            panelPivotGroups.Controls.Add(groupBoxPivotFieldGroups);
            panelPivotGroups.Dock = System.Windows.Forms.DockStyle.Top;
            panelPivotGroups.Location = new System.Drawing.Point(0, 0);
            panelPivotGroups.Name = "panelPivotGroups";
            panelPivotGroups.Size = new System.Drawing.Size(277, 345);
            panelPivotGroups.TabIndex = 3;
            // 
            // UnpivotMapper
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(panelPivotGroups);
            Name = "UnpivotMapper";
            Size = new System.Drawing.Size(277, 356);
            groupBoxPivotFieldGroups.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridViewMappingGroups).EndInit();
            panelPivotGroups.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
