/*
 * Edits two settings of a field profile item: its statistics type, picked from the
 * FieldLevelStatisticsType values in a drop-down list, and its maximum distinct item count,
 * entered in a numeric box. OnActionChanged loads both values into the controls, and each change
 * handler writes its control's value straight back to the item.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "Properties16", Title = "Field Profile Properties",
		Tooltip = "Field Profile Properties")]
	public class WizardPageFieldProfile : WizardPageBase
	{
		private GroupBox groupBox1;
		private EnumComboBox comboBox1;
		private Label label3;
		private Label labelDistinctRecords;
		private Label labelMaxCount;
		private NumericUpDown numericUpDown1;
		/// <summary>
		/// Set while OnActionChanged fills the controls; both handlers return early while it is
		/// true, so loading does not write the same values back into the item.
		/// </summary>
		private bool _ModifiedByRefresh;

		public WizardPageFieldProfile()
		{
			InitializeComponent();

			numericUpDown1.ValueChanged += numericUpDown1_ValueChanged;
		}

		private Dataflow.DataflowItemDataFieldProfile CurrentInstance
		{
			get { return (Dataflow.DataflowItemDataFieldProfile)ItemData; }
		}

		protected override void OnActionChanged()
		{
			if (!(ItemData is Dataflow.DataflowItemDataWithLayout))
				return;

			_ModifiedByRefresh = true;

			comboBox1.EnumType = typeof(FieldLevelStatisticsType);

			comboBox1.CurrentEnumValue =
				CurrentInstance.FieldLevelStatisticsType;

			// A count outside the box's range of 0 to 100,000,000 makes NumericUpDown throw
			// ArgumentOutOfRangeException.
			numericUpDown1.Value = CurrentInstance.MaxDistinctItemCount;

			_ModifiedByRefresh = false;
		}

		private void numericUpDown1_ValueChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			// Decimal places default to zero and the maximum fits in an int, so this cast keeps
			// the count as entered.
			CurrentInstance.MaxDistinctItemCount =
				(int)numericUpDown1.Value;
		}

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			CurrentInstance.FieldLevelStatisticsType =
				(FieldLevelStatisticsType)comboBox1.CurrentEnumValue;
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.labelDistinctRecords = new System.Windows.Forms.Label();
			this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			this.labelMaxCount = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBox1 = new global::Selmerel.WindowsControls.EnumComboBox();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
			this.groupBox1.Controls.Add(this.labelDistinctRecords);
			this.groupBox1.Controls.Add(this.numericUpDown1);
			this.groupBox1.Controls.Add(this.labelMaxCount);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.comboBox1);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
			this.groupBox1.Size = new System.Drawing.Size(857, 209);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			// 
			// labelDistinctRecords
			// 
			this.labelDistinctRecords.AutoEllipsis = true;
			this.labelDistinctRecords.BackColor = System.Drawing.SystemColors.Window;
			this.labelDistinctRecords.Location = new System.Drawing.Point(311, 62);
			this.labelDistinctRecords.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelDistinctRecords.Name = "labelDistinctRecords";
			this.labelDistinctRecords.Size = new System.Drawing.Size(256, 17);
			this.labelDistinctRecords.TabIndex = 9;
			this.labelDistinctRecords.Text = "records for distinct data statistics";
			// 
			// numericUpDown1
			// 
			this.numericUpDown1.BackColor = System.Drawing.SystemColors.Window;
			this.numericUpDown1.Location = new System.Drawing.Point(207, 60);
			this.numericUpDown1.Margin = new System.Windows.Forms.Padding(4);
			this.numericUpDown1.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
			this.numericUpDown1.Name = "numericUpDown1";
			this.numericUpDown1.Size = new System.Drawing.Size(96, 22);
			this.numericUpDown1.TabIndex = 8;
			// 
			// labelMaxCount
			// 
			this.labelMaxCount.BackColor = System.Drawing.SystemColors.Window;
			this.labelMaxCount.Location = new System.Drawing.Point(15, 62);
			this.labelMaxCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.labelMaxCount.Name = "labelMaxCount";
			this.labelMaxCount.Size = new System.Drawing.Size(191, 21);
			this.labelMaxCount.TabIndex = 7;
			this.labelMaxCount.Text = "Process a maximum of";
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.SystemColors.Window;
			this.label3.Location = new System.Drawing.Point(15, 30);
			this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(191, 21);
			this.label3.TabIndex = 6;
			this.label3.Text = "Statistics Type :";
			// 
			// comboBox1
			// 
			this.comboBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.comboBox1.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.comboBox1.BackColor = System.Drawing.SystemColors.Window;
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Location = new System.Drawing.Point(207, 27);
			this.comboBox1.Margin = new System.Windows.Forms.Padding(4);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(360, 24);
			this.comboBox1.TabIndex = 5;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// WizardPageFieldProfile
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.Controls.Add(this.groupBox1);
			this.Margin = new System.Windows.Forms.Padding(5);
			this.Name = "WizardPageFieldProfile";
			this.Size = new System.Drawing.Size(857, 372);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
			this.ResumeLayout(false);

		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			labelDistinctRecords.Text =
				Localizable.Controls.WizardPageFieldProfile_labelDistinctRecords_Text;

			labelMaxCount.Text =
				Localizable.Controls.WizardPageFieldProfile_labelMaxCount_Text;

			label3.Text =
				Localizable.Controls.WizardPageFieldProfile_label3_Text;
		}
		#endregion
	}
}
