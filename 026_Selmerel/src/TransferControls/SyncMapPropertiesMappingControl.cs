using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Edits how a data model sync setting loads: source and target layouts the same, or through the
	/// named data model map. Raises OnChanged after the user changes either.
	/// </summary>
	public class SyncMapPropertiesMappingControl : BaseUserControl
	{
		private DataModelSyncSetting _SyncSettings;

		private bool _Refresh;

		private IContainer components = null;

		private GroupBox groupBox1;

		private RadioButton radioButtonSameLayout;

		private RadioButton radioButtonUseMap;

		private TextBox textBoxDataModelMap;

		public event System.Action OnChanged;

		public DataModelSyncSetting SyncSettings
		{
			get
			{
				return _SyncSettings;
			}
			set
			{
				// A null assignment is ignored, as in DataModelSyncFlowGenOptionsControl.
				if (value == null)
				{
					return;
				}
				_SyncSettings = value;
				RefreshControls();
			}
		}

		public SyncMapPropertiesMappingControl()
		{
			InitializeComponent();
			radioButtonSameLayout.CheckedChanged += Control_Changed;
			radioButtonUseMap.CheckedChanged += Control_Changed;
			textBoxDataModelMap.TextChanged += Control_Changed;
		}

		private void Control_Changed(object sender, EventArgs e)
		{
			textBoxDataModelMap.Enabled = radioButtonUseMap.Checked;
			if (_Refresh || SyncSettings == null)
			{
				return;
			}
			SyncSettings.ModelLoadType = radioButtonUseMap.Checked ? DataModelLoadType.UseMap : DataModelLoadType.SourceAndTargetLayoutSame;
			SyncSettings.DataModelMap = textBoxDataModelMap.Text;
			OnChanged?.Invoke();
		}

		private void RefreshControls()
		{
			_Refresh = true;
			radioButtonUseMap.Checked = SyncSettings.ModelLoadType == DataModelLoadType.UseMap;
			radioButtonSameLayout.Checked = !radioButtonUseMap.Checked;
			textBoxDataModelMap.Text = SyncSettings.DataModelMap;
			textBoxDataModelMap.Enabled = radioButtonUseMap.Checked;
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
			radioButtonSameLayout = new System.Windows.Forms.RadioButton();
			radioButtonUseMap = new System.Windows.Forms.RadioButton();
			textBoxDataModelMap = new System.Windows.Forms.TextBox();
			groupBox1.SuspendLayout();
			SuspendLayout();
			// 
			// groupBox1
			// 
			groupBox1.BackColor = System.Drawing.SystemColors.Window;
			groupBox1.Controls.Add(radioButtonSameLayout);
			groupBox1.Controls.Add(radioButtonUseMap);
			groupBox1.Controls.Add(textBoxDataModelMap);
			groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			groupBox1.Location = new System.Drawing.Point(0, 0);
			groupBox1.Name = "groupBox1";
			groupBox1.Padding = new System.Windows.Forms.Padding(5);
			groupBox1.Size = new System.Drawing.Size(532, 70);
			groupBox1.TabIndex = 0;
			groupBox1.TabStop = false;
			groupBox1.Text = "Mapping";
			// 
			// radioButtonSameLayout
			// 
			radioButtonSameLayout.AutoSize = true;
			radioButtonSameLayout.Location = new System.Drawing.Point(20, 19);
			radioButtonSameLayout.Name = "radioButtonSameLayout";
			radioButtonSameLayout.TabIndex = 0;
			radioButtonSameLayout.Text = "Source and target layout are the same";
			// 
			// radioButtonUseMap
			// 
			radioButtonUseMap.AutoSize = true;
			radioButtonUseMap.Location = new System.Drawing.Point(20, 42);
			radioButtonUseMap.Name = "radioButtonUseMap";
			radioButtonUseMap.TabIndex = 1;
			radioButtonUseMap.Text = "Use map";
			// 
			// textBoxDataModelMap
			// 
			textBoxDataModelMap.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textBoxDataModelMap.Location = new System.Drawing.Point(110, 40);
			textBoxDataModelMap.Name = "textBoxDataModelMap";
			textBoxDataModelMap.Size = new System.Drawing.Size(400, 20);
			textBoxDataModelMap.TabIndex = 2;
			// 
			// SyncMapPropertiesMappingControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(groupBox1);
			Name = "SyncMapPropertiesMappingControl";
			Size = new System.Drawing.Size(532, 70);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			ResumeLayout(false);
		}
	}
}
