/*
 * Binds two check boxes to the GenerateLoadDataflows and GenerateLoadWorkflow flags of a
 * DataModelSyncFlowGenOptions object. Setting FlowGenOptions loads both flags into the boxes.
 * After that, each toggle writes its box's state directly into the same object, so the caller sees
 * changes with no separate save step. The _Refresh flag is raised while the boxes are loaded, so
 * their CheckedChanged handlers skip the write-back during the load.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class DataModelSyncFlowGenOptionsControl : BaseUserControl
	{
		private DataModelSyncFlowGenOptions _FlowGenOptions;

		private bool _Refresh;

		private IContainer components = null;

		private GroupBox groupBox2;

		private CheckBox checkBoxGenerateLoadWorkflow;

		private CheckBox checkBoxGenerateLoadDataflows;

		public DataModelSyncFlowGenOptions FlowGenOptions
		{
			get
			{
				return _FlowGenOptions;
			}
			set
			{
				// A null assignment is ignored, leaving the previously bound options object and
				// the current box states unchanged.
				if (value == null)
				{
					return;
				}
				_FlowGenOptions = value;
				RefreshControls();
			}
		}

		public DataModelSyncFlowGenOptionsControl()
		{
			InitializeComponent();
			checkBoxGenerateLoadDataflows.CheckedChanged += CheckBoxGenerateLoadDataflows_CheckedChanged;
			checkBoxGenerateLoadWorkflow.CheckedChanged += CheckBoxGenerateLoadWorkflow_CheckedChanged;
		}

		private void CheckBoxGenerateLoadDataflows_CheckedChanged(object sender, EventArgs e)
		{
			if (!_Refresh)
			{
				FlowGenOptions.GenerateLoadDataflows = checkBoxGenerateLoadDataflows.Checked;
			}
		}

		private void CheckBoxGenerateLoadWorkflow_CheckedChanged(object sender, EventArgs e)
		{
			if (!_Refresh)
			{
				FlowGenOptions.GenerateLoadWorkflow = checkBoxGenerateLoadWorkflow.Checked;
			}
		}

		private void RefreshControls()
		{
			// Setting Checked raises CheckedChanged, so the flag must be up before either
			// assignment and cleared only after both.
			_Refresh = true;
			checkBoxGenerateLoadDataflows.Checked = FlowGenOptions.GenerateLoadDataflows;
			checkBoxGenerateLoadWorkflow.Checked = FlowGenOptions.GenerateLoadWorkflow;
			_Refresh = false;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			groupBox2.Text = Localizable.Strings.FlowGenerationOptions;
			checkBoxGenerateLoadWorkflow.Text = Localizable.Strings.GenerateLoadWorkflow;
			checkBoxGenerateLoadDataflows.Text = Localizable.Strings.GenerateLoadDataflows;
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
			groupBox2 = new System.Windows.Forms.GroupBox();
			checkBoxGenerateLoadWorkflow = new System.Windows.Forms.CheckBox();
			checkBoxGenerateLoadDataflows = new System.Windows.Forms.CheckBox();
			groupBox2.SuspendLayout();
			SuspendLayout();
			// 
			// groupBox2
			// 
			groupBox2.BackColor = System.Drawing.SystemColors.Window;
			groupBox2.Controls.Add(checkBoxGenerateLoadWorkflow);
			groupBox2.Controls.Add(checkBoxGenerateLoadDataflows);
			groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			groupBox2.Location = new System.Drawing.Point(0, 0);
			groupBox2.Name = "groupBox2";
			groupBox2.Padding = new System.Windows.Forms.Padding(5);
			groupBox2.Size = new System.Drawing.Size(506, 72);
			groupBox2.TabIndex = 21;
			groupBox2.TabStop = false;
			groupBox2.Text = "Flow Generation Options";
			// 
			// checkBoxGenerateLoadWorkflow
			// 
			checkBoxGenerateLoadWorkflow.AutoSize = true;
			checkBoxGenerateLoadWorkflow.BackColor = System.Drawing.SystemColors.Window;
			checkBoxGenerateLoadWorkflow.Location = new System.Drawing.Point(20, 44);
			checkBoxGenerateLoadWorkflow.Name = "checkBoxGenerateLoadWorkflow";
			checkBoxGenerateLoadWorkflow.Size = new System.Drawing.Size(145, 17);
			checkBoxGenerateLoadWorkflow.TabIndex = 1;
			checkBoxGenerateLoadWorkflow.Text = "Generate Load Workflow";
			checkBoxGenerateLoadWorkflow.UseVisualStyleBackColor = false;
			// 
			// checkBoxGenerateLoadDataflows
			// 
			checkBoxGenerateLoadDataflows.AutoSize = true;
			checkBoxGenerateLoadDataflows.BackColor = System.Drawing.SystemColors.Window;
			checkBoxGenerateLoadDataflows.Location = new System.Drawing.Point(20, 21);
			checkBoxGenerateLoadDataflows.Name = "checkBoxGenerateLoadDataflows";
			checkBoxGenerateLoadDataflows.Size = new System.Drawing.Size(147, 17);
			checkBoxGenerateLoadDataflows.TabIndex = 0;
			checkBoxGenerateLoadDataflows.Text = "Generate Load Dataflows";
			checkBoxGenerateLoadDataflows.UseVisualStyleBackColor = false;
			// 
			// DataModelSyncFlowGenOptionsControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(groupBox2);
			Name = "DataModelSyncFlowGenOptionsControl";
			Size = new System.Drawing.Size(506, 72);
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			ResumeLayout(false);
		}
	}
}
