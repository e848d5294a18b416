using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
	public partial class PivotMapper
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            Selmerel.WindowsControls.MultiSelectItems multiSelectItems1 = new Selmerel.WindowsControls.MultiSelectItems();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PivotMapper));
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelMappingGroups = new System.Windows.Forms.Panel();
            this.groupBoxPivotFieldGroups = new System.Windows.Forms.GroupBox();
            this.buttonFillPivotFieldValues = new System.Windows.Forms.Button();
            this.comboBoxManyToOneDriverField = new System.Windows.Forms.ComboBox();
            this.labelDriverFieldName = new System.Windows.Forms.Label();
            this.dataGridViewMappingGroups = new Selmerel.WindowsControls.SelmerelDataGridView();
            this.GroupIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PivotFieldValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelPivotSetCount = new System.Windows.Forms.Label();
            this.numericUpDownMappingSetCount = new System.Windows.Forms.NumericUpDown();
            this.panelKeyFields = new System.Windows.Forms.Panel();
            this.groupBoxPivotData = new System.Windows.Forms.GroupBox();
            this.multiSelectDropDownButtonForKeys = new Selmerel.WindowsControls.MultiSelectDropDown(this.components);
            this.labelSourceKeyFields = new System.Windows.Forms.Label();
            this.panelMain.SuspendLayout();
            this.panelMappingGroups.SuspendLayout();
            this.groupBoxPivotFieldGroups.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMappingGroups)).BeginInit();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMappingSetCount)).BeginInit();
            this.panelKeyFields.SuspendLayout();
            this.groupBoxPivotData.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.SystemColors.Window;
            this.panelMain.Controls.Add(this.panelMappingGroups);
            this.panelMain.Controls.Add(this.panel1);
            this.panelMain.Controls.Add(this.panelKeyFields);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Margin = new System.Windows.Forms.Padding(4);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(432, 713);
            this.panelMain.TabIndex = 0;
            // 
            // panelMappingGroups
            // 
            this.panelMappingGroups.BackColor = System.Drawing.SystemColors.Window;
            this.panelMappingGroups.Controls.Add(this.groupBoxPivotFieldGroups);
            this.panelMappingGroups.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelMappingGroups.Location = new System.Drawing.Point(0, 236);
            this.panelMappingGroups.Margin = new System.Windows.Forms.Padding(4);
            this.panelMappingGroups.Name = "panelMappingGroups";
            this.panelMappingGroups.Size = new System.Drawing.Size(432, 473);
            this.panelMappingGroups.TabIndex = 4;
            // 
            // groupBoxPivotFieldGroups
            // 
            this.groupBoxPivotFieldGroups.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxPivotFieldGroups.Controls.Add(this.buttonFillPivotFieldValues);
            this.groupBoxPivotFieldGroups.Controls.Add(this.comboBoxManyToOneDriverField);
            this.groupBoxPivotFieldGroups.Controls.Add(this.labelDriverFieldName);
            this.groupBoxPivotFieldGroups.Controls.Add(this.dataGridViewMappingGroups);
            this.groupBoxPivotFieldGroups.Location = new System.Drawing.Point(4, 7);
            this.groupBoxPivotFieldGroups.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxPivotFieldGroups.Name = "groupBoxPivotFieldGroups";
            this.groupBoxPivotFieldGroups.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxPivotFieldGroups.Size = new System.Drawing.Size(416, 450);
            this.groupBoxPivotFieldGroups.TabIndex = 0;
            this.groupBoxPivotFieldGroups.TabStop = false;
            this.groupBoxPivotFieldGroups.Text = "Mapping Groups (If you select a pivot field, specify the source value for the pivo" +
    "t field that will trigger each group. Otherwise, groups will be triggered sequen" +
    "tially)";
            // 
            // buttonFillPivotFieldValues
            // 
            this.buttonFillPivotFieldValues.BackColor = System.Drawing.SystemColors.Window;
            this.buttonFillPivotFieldValues.Location = new System.Drawing.Point(343, 124);
            this.buttonFillPivotFieldValues.Margin = new System.Windows.Forms.Padding(4);
            this.buttonFillPivotFieldValues.Name = "buttonFillPivotFieldValues";
            this.buttonFillPivotFieldValues.Size = new System.Drawing.Size(56, 28);
            this.buttonFillPivotFieldValues.TabIndex = 12;
            this.buttonFillPivotFieldValues.Text = "Fill";
            this.buttonFillPivotFieldValues.UseVisualStyleBackColor = false;
            // 
            // comboBoxManyToOneDriverField
            // 
            this.comboBoxManyToOneDriverField.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxManyToOneDriverField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxManyToOneDriverField.FormattingEnabled = true;
            this.comboBoxManyToOneDriverField.Location = new System.Drawing.Point(135, 66);
            this.comboBoxManyToOneDriverField.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxManyToOneDriverField.Name = "comboBoxManyToOneDriverField";
            this.comboBoxManyToOneDriverField.Size = new System.Drawing.Size(264, 24);
            this.comboBoxManyToOneDriverField.TabIndex = 10;
            // 
            // labelDriverFieldName
            // 
            this.labelDriverFieldName.BackColor = System.Drawing.SystemColors.Window;
            this.labelDriverFieldName.Location = new System.Drawing.Point(9, 69);
            this.labelDriverFieldName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelDriverFieldName.Name = "labelDriverFieldName";
            this.labelDriverFieldName.Size = new System.Drawing.Size(116, 21);
            this.labelDriverFieldName.TabIndex = 11;
            this.labelDriverFieldName.Text = "Pivot field";
            // 
            // dataGridViewMappingGroups
            // 
            this.dataGridViewMappingGroups.AllowUserToAddRows = false;
            this.dataGridViewMappingGroups.AllowUserToDeleteRows = false;
            this.dataGridViewMappingGroups.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.dataGridViewMappingGroups.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewMappingGroups.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewMappingGroups.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewMappingGroups.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewMappingGroups.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMappingGroups.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.GroupIndex,
            this.PivotFieldValue});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.NullValue = null;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewMappingGroups.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewMappingGroups.DisplayDeleteCommand = true;
            this.dataGridViewMappingGroups.DisplayNullValues = false;
            this.dataGridViewMappingGroups.DisplayRowNumbers = false;
            this.dataGridViewMappingGroups.GridColor = System.Drawing.Color.LightGray;
            this.dataGridViewMappingGroups.Location = new System.Drawing.Point(13, 155);
            this.dataGridViewMappingGroups.Margin = new System.Windows.Forms.Padding(4);
            this.dataGridViewMappingGroups.MRUTag = null;
            this.dataGridViewMappingGroups.Name = "dataGridViewMappingGroups";
            this.dataGridViewMappingGroups.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewMappingGroups.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewMappingGroups.RowHeadersVisible = false;
            this.dataGridViewMappingGroups.RowHeadersWidth = 38;
            this.dataGridViewMappingGroups.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewMappingGroups.ShowCellToolTips = false;
            this.dataGridViewMappingGroups.Size = new System.Drawing.Size(387, 288);
            this.dataGridViewMappingGroups.TabIndex = 1;
            // 
            // GroupIndex
            // 
            this.GroupIndex.HeaderText = "Group";
            this.GroupIndex.Name = "GroupIndex";
            this.GroupIndex.ReadOnly = true;
            this.GroupIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.GroupIndex.Width = 61;
            // 
            // PivotFieldValue
            // 
            this.PivotFieldValue.HeaderText = "Pivot field value";
            this.PivotFieldValue.Name = "PivotFieldValue";
            this.PivotFieldValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.PivotFieldValue.Width = 200;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Window;
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 134);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(432, 102);
            this.panel1.TabIndex = 5;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.labelPivotSetCount);
            this.groupBox1.Controls.Add(this.numericUpDownMappingSetCount);
            this.groupBox1.Location = new System.Drawing.Point(5, 11);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(415, 80);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Specify maximum number of records that would be merged into a single record";
            // 
            // labelPivotSetCount
            // 
            this.labelPivotSetCount.BackColor = System.Drawing.SystemColors.Window;
            this.labelPivotSetCount.Location = new System.Drawing.Point(8, 47);
            this.labelPivotSetCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelPivotSetCount.Name = "labelPivotSetCount";
            this.labelPivotSetCount.Size = new System.Drawing.Size(324, 21);
            this.labelPivotSetCount.TabIndex = 19;
            this.labelPivotSetCount.Text = "Maximum number of records to combine";
            // 
            // numericUpDownMappingSetCount
            // 
            this.numericUpDownMappingSetCount.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownMappingSetCount.Location = new System.Drawing.Point(332, 45);
            this.numericUpDownMappingSetCount.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownMappingSetCount.Name = "numericUpDownMappingSetCount";
            this.numericUpDownMappingSetCount.Size = new System.Drawing.Size(67, 22);
            this.numericUpDownMappingSetCount.TabIndex = 20;
            // 
            // panelKeyFields
            // 
            this.panelKeyFields.BackColor = System.Drawing.SystemColors.Window;
            this.panelKeyFields.Controls.Add(this.groupBoxPivotData);
            this.panelKeyFields.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelKeyFields.Location = new System.Drawing.Point(0, 0);
            this.panelKeyFields.Margin = new System.Windows.Forms.Padding(4);
            this.panelKeyFields.Name = "panelKeyFields";
            this.panelKeyFields.Size = new System.Drawing.Size(432, 134);
            this.panelKeyFields.TabIndex = 3;
            // 
            // groupBoxPivotData
            // 
            this.groupBoxPivotData.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxPivotData.Controls.Add(this.multiSelectDropDownButtonForKeys);
            this.groupBoxPivotData.Controls.Add(this.labelSourceKeyFields);
            this.groupBoxPivotData.Location = new System.Drawing.Point(5, 7);
            this.groupBoxPivotData.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxPivotData.Name = "groupBoxPivotData";
            this.groupBoxPivotData.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxPivotData.Size = new System.Drawing.Size(415, 112);
            this.groupBoxPivotData.TabIndex = 0;
            this.groupBoxPivotData.TabStop = false;
            this.groupBoxPivotData.Text = "Specify key field(s) to identify a group of records that would be merged into a s" +
    "ingle record. Source data must be pre-sorted by the key field(s) you specify her" +
    "e.";
            // 
            // multiSelectDropDownButtonForKeys
            // 
            this.multiSelectDropDownButtonForKeys.BackColor = System.Drawing.SystemColors.Window;
            this.multiSelectDropDownButtonForKeys.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            multiSelectItems1.CheckedItems = ((System.Collections.Generic.List<string>)(resources.GetObject("multiSelectItems1.CheckedItems")));
            multiSelectItems1.DropDownItems = ((System.Collections.Generic.List<string>)(resources.GetObject("multiSelectItems1.DropDownItems")));
            this.multiSelectDropDownButtonForKeys.Items = multiSelectItems1;
            this.multiSelectDropDownButtonForKeys.Location = new System.Drawing.Point(200, 70);
            this.multiSelectDropDownButtonForKeys.Margin = new System.Windows.Forms.Padding(4);
            this.multiSelectDropDownButtonForKeys.Name = "multiSelectDropDownButtonForKeys";
            this.multiSelectDropDownButtonForKeys.PopupItemKey = "checkedListBoxKeys";
            this.multiSelectDropDownButtonForKeys.Size = new System.Drawing.Size(198, 26);
            this.multiSelectDropDownButtonForKeys.SupportThemes = false;
            this.multiSelectDropDownButtonForKeys.TabIndex = 1;
            this.multiSelectDropDownButtonForKeys.Text = "None Selected";
            // 
            // labelSourceKeyFields
            // 
            this.labelSourceKeyFields.BackColor = System.Drawing.SystemColors.Window;
            this.labelSourceKeyFields.Location = new System.Drawing.Point(8, 70);
            this.labelSourceKeyFields.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelSourceKeyFields.Name = "labelSourceKeyFields";
            this.labelSourceKeyFields.Size = new System.Drawing.Size(193, 26);
            this.labelSourceKeyFields.TabIndex = 0;
            this.labelSourceKeyFields.Text = "Source key fields";
            // 
            // PivotMapper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "PivotMapper";
            this.Size = new System.Drawing.Size(432, 713);
            this.panelMain.ResumeLayout(false);
            this.panelMappingGroups.ResumeLayout(false);
            this.groupBoxPivotFieldGroups.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMappingGroups)).EndInit();
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMappingSetCount)).EndInit();
            this.panelKeyFields.ResumeLayout(false);
            this.groupBoxPivotData.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Panel panelMappingGroups;
		private System.Windows.Forms.GroupBox groupBoxPivotFieldGroups;
		private System.Windows.Forms.Button buttonFillPivotFieldValues;
		private System.Windows.Forms.ComboBox comboBoxManyToOneDriverField;
		private System.Windows.Forms.Label labelDriverFieldName;
		private WindowsControls.SelmerelDataGridView dataGridViewMappingGroups;
		private System.Windows.Forms.DataGridViewTextBoxColumn GroupIndex;
		private System.Windows.Forms.DataGridViewTextBoxColumn PivotFieldValue;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label labelPivotSetCount;
		private System.Windows.Forms.NumericUpDown numericUpDownMappingSetCount;
		private System.Windows.Forms.Panel panelKeyFields;
		private System.Windows.Forms.GroupBox groupBoxPivotData;
		private WindowsControls.MultiSelectDropDown multiSelectDropDownButtonForKeys;
		private System.Windows.Forms.Label labelSourceKeyFields;
	}
}
