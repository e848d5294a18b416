using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Edits the source schema options of a data model sync setting (CDC tables and source triggers).
	/// </summary>
	public class SyncSourceSchemaOptionsControl : BaseUserControl
	{
		private DataModelSyncSourceSchemaOptions _SourceOptions;

		private bool _Refresh;

		private IContainer components = null;

		private GroupBox groupBox1;

		private CheckBox checkBoxGenerateCdcTables;

		private CheckBox checkBoxGenerateSourceTriggers;

		public DataModelSyncSourceSchemaOptions SourceOptions
		{
			get
			{
				return _SourceOptions;
			}
			set
			{
				// A null assignment is ignored, as in DataModelSyncFlowGenOptionsControl.
				if (value == null)
				{
					return;
				}
				_SourceOptions = value;
				RefreshControls();
			}
		}

		public SyncSourceSchemaOptionsControl()
		{
			InitializeComponent();
			checkBoxGenerateCdcTables.CheckedChanged += CheckBoxGenerateCdcTables_CheckedChanged;
			checkBoxGenerateSourceTriggers.CheckedChanged += CheckBoxGenerateSourceTriggers_CheckedChanged;
		}

		private void CheckBoxGenerateCdcTables_CheckedChanged(object sender, EventArgs e)
		{
			if (!_Refresh)
			{
				SourceOptions.GenerateCdcTables = checkBoxGenerateCdcTables.Checked;
			}
		}

		private void CheckBoxGenerateSourceTriggers_CheckedChanged(object sender, EventArgs e)
		{
			if (!_Refresh)
			{
				SourceOptions.GenerateSourceTriggers = checkBoxGenerateSourceTriggers.Checked;
			}
		}

		private void RefreshControls()
		{
			_Refresh = true;
			checkBoxGenerateCdcTables.Checked = SourceOptions.GenerateCdcTables;
			checkBoxGenerateSourceTriggers.Checked = SourceOptions.GenerateSourceTriggers;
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

		private void InitializeComponent()
		{
			groupBox1 = new System.Windows.Forms.GroupBox();
			checkBoxGenerateCdcTables = new System.Windows.Forms.CheckBox();
			checkBoxGenerateSourceTriggers = new System.Windows.Forms.CheckBox();
			groupBox1.SuspendLayout();
			SuspendLayout();
			// 
			// groupBox1
			// 
			groupBox1.BackColor = System.Drawing.SystemColors.Window;
			groupBox1.Controls.Add(checkBoxGenerateSourceTriggers);
			groupBox1.Controls.Add(checkBoxGenerateCdcTables);
			groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			groupBox1.Location = new System.Drawing.Point(0, 0);
			groupBox1.Name = "groupBox1";
			groupBox1.Padding = new System.Windows.Forms.Padding(5);
			groupBox1.Size = new System.Drawing.Size(263, 172);
			groupBox1.TabIndex = 0;
			groupBox1.TabStop = false;
			groupBox1.Text = "Source Schema Options";
			// 
			// checkBoxGenerateCdcTables
			// 
			checkBoxGenerateCdcTables.AutoSize = true;
			checkBoxGenerateCdcTables.BackColor = System.Drawing.SystemColors.Window;
			checkBoxGenerateCdcTables.Location = new System.Drawing.Point(20, 21);
			checkBoxGenerateCdcTables.Name = "checkBoxGenerateCdcTables";
			checkBoxGenerateCdcTables.TabIndex = 0;
			checkBoxGenerateCdcTables.Text = "Generate CDC Tables";
			checkBoxGenerateCdcTables.UseVisualStyleBackColor = false;
			// 
			// checkBoxGenerateSourceTriggers
			// 
			checkBoxGenerateSourceTriggers.AutoSize = true;
			checkBoxGenerateSourceTriggers.BackColor = System.Drawing.SystemColors.Window;
			checkBoxGenerateSourceTriggers.Location = new System.Drawing.Point(20, 44);
			checkBoxGenerateSourceTriggers.Name = "checkBoxGenerateSourceTriggers";
			checkBoxGenerateSourceTriggers.TabIndex = 1;
			checkBoxGenerateSourceTriggers.Text = "Generate Source Triggers";
			checkBoxGenerateSourceTriggers.UseVisualStyleBackColor = false;
			// 
			// SyncSourceSchemaOptionsControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(groupBox1);
			Name = "SyncSourceSchemaOptionsControl";
			Size = new System.Drawing.Size(263, 172);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			ResumeLayout(false);
		}
	}
}
