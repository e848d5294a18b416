using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Edits the target schema options of a data model sync setting (tables, indexes, foreign keys,
	/// CDC value table).
	/// </summary>
	public class SyncTargetSchemaOptionsControl : BaseUserControl
	{
		private DataModelSyncTargetSchemaOptions _TargetOptions;

		private bool _Refresh;

		private IContainer components = null;

		private GroupBox groupBox1;

		private CheckBox checkBoxGenerateCreateTable;

		private CheckBox checkBoxGenerateCreateIndex;

		private CheckBox checkBoxGenerateCreateForeignKey;

		private CheckBox checkBoxGenerateCdcValueTableInTarget;

		public DataModelSyncTargetSchemaOptions TargetOptions
		{
			get
			{
				return _TargetOptions;
			}
			set
			{
				// A null assignment is ignored, as in DataModelSyncFlowGenOptionsControl.
				if (value == null)
				{
					return;
				}
				_TargetOptions = value;
				RefreshControls();
			}
		}

		public SyncTargetSchemaOptionsControl()
		{
			InitializeComponent();
			checkBoxGenerateCreateTable.CheckedChanged += CheckBox_CheckedChanged;
			checkBoxGenerateCreateIndex.CheckedChanged += CheckBox_CheckedChanged;
			checkBoxGenerateCreateForeignKey.CheckedChanged += CheckBox_CheckedChanged;
			checkBoxGenerateCdcValueTableInTarget.CheckedChanged += CheckBox_CheckedChanged;
		}

		private void CheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_Refresh)
			{
				TargetOptions.GenerateCreateTable = checkBoxGenerateCreateTable.Checked;
				TargetOptions.GenerateCreateIndex = checkBoxGenerateCreateIndex.Checked;
				TargetOptions.GenerateCreateForeignKey = checkBoxGenerateCreateForeignKey.Checked;
				TargetOptions.GenerateCdcValueTableInTarget = checkBoxGenerateCdcValueTableInTarget.Checked;
			}
		}

		private void RefreshControls()
		{
			_Refresh = true;
			checkBoxGenerateCreateTable.Checked = TargetOptions.GenerateCreateTable;
			checkBoxGenerateCreateIndex.Checked = TargetOptions.GenerateCreateIndex;
			checkBoxGenerateCreateForeignKey.Checked = TargetOptions.GenerateCreateForeignKey;
			checkBoxGenerateCdcValueTableInTarget.Checked = TargetOptions.GenerateCdcValueTableInTarget;
			_Refresh = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private static CheckBox NewCheckBox(string name, string text, int index)
		{
			return new CheckBox
			{
				AutoSize = true,
				BackColor = System.Drawing.SystemColors.Window,
				Location = new System.Drawing.Point(20, 21 + 23 * index),
				Name = name,
				TabIndex = index,
				Text = text,
				UseVisualStyleBackColor = false
			};
		}

		private void InitializeComponent()
		{
			groupBox1 = new System.Windows.Forms.GroupBox();
			checkBoxGenerateCreateTable = NewCheckBox("checkBoxGenerateCreateTable", "Generate Create Table", 0);
			checkBoxGenerateCreateIndex = NewCheckBox("checkBoxGenerateCreateIndex", "Generate Create Index", 1);
			checkBoxGenerateCreateForeignKey = NewCheckBox("checkBoxGenerateCreateForeignKey", "Generate Create Foreign Key", 2);
			checkBoxGenerateCdcValueTableInTarget = NewCheckBox("checkBoxGenerateCdcValueTableInTarget", "Generate CDC Value Table in Target", 3);
			groupBox1.SuspendLayout();
			SuspendLayout();
			// 
			// groupBox1
			// 
			groupBox1.BackColor = System.Drawing.SystemColors.Window;
			groupBox1.Controls.Add(checkBoxGenerateCreateTable);
			groupBox1.Controls.Add(checkBoxGenerateCreateIndex);
			groupBox1.Controls.Add(checkBoxGenerateCreateForeignKey);
			groupBox1.Controls.Add(checkBoxGenerateCdcValueTableInTarget);
			groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			groupBox1.Location = new System.Drawing.Point(0, 0);
			groupBox1.Name = "groupBox1";
			groupBox1.Padding = new System.Windows.Forms.Padding(5);
			groupBox1.Size = new System.Drawing.Size(263, 172);
			groupBox1.TabIndex = 0;
			groupBox1.TabStop = false;
			groupBox1.Text = "Target Schema Options";
			// 
			// SyncTargetSchemaOptionsControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(groupBox1);
			Name = "SyncTargetSchemaOptionsControl";
			Size = new System.Drawing.Size(263, 172);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			ResumeLayout(false);
		}
	}
}
