/*
 * Edits the Name of an INamed object through one text box, writing each edit straight back to the
 * object as the user types. Assigning NamedObject copies the name into the box, and the _Refresh
 * flag stops that programmatic change from being echoed back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class DataModelNameControl : BaseUserControl
	{
		private INamed _NamedObject;

		private bool _Refresh;

		private IContainer components = null;

		private Panel panelName;

		private TextBox textBoxName;

		private Label label7;

		public INamed NamedObject
		{
			get
			{
				return _NamedObject;
			}
			set
			{
				// A null assignment is ignored, so the previous object stays bound and the box
				// keeps its text.
				if (value == null)
				{
					return;
				}
				_NamedObject = value;
				RefreshControls();
			}
		}

		public DataModelNameControl()
		{
			InitializeComponent();
			textBoxName.TextChanged += TextBoxName_TextChanged;
		}

		private void TextBoxName_TextChanged(object sender, EventArgs e)
		{
			if (!_Refresh)
			{
				NamedObject.Name = textBoxName.Text;
			}
		}

		private void RefreshControls()
		{
			_Refresh = true;
			textBoxName.Text = NamedObject.Name;
			_Refresh = false;
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			label7.Text = Localizable.Controls.Name;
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
			panelName = new System.Windows.Forms.Panel();
			textBoxName = new System.Windows.Forms.TextBox();
			label7 = new System.Windows.Forms.Label();
			panelName.SuspendLayout();
			SuspendLayout();
			// 
			// panelName
			// 
			panelName.BackColor = System.Drawing.SystemColors.Window;
			panelName.Controls.Add(textBoxName);
			panelName.Controls.Add(label7);
			panelName.Dock = System.Windows.Forms.DockStyle.Fill;
			panelName.Location = new System.Drawing.Point(0, 0);
			panelName.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			panelName.Name = "panelName";
			panelName.Size = new System.Drawing.Size(673, 59);
			panelName.TabIndex = 12;
			// 
			// textBoxName
			// 
			textBoxName.BackColor = System.Drawing.SystemColors.Window;
			textBoxName.Location = new System.Drawing.Point(80, 16);
			textBoxName.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			textBoxName.Name = "textBoxName";
			textBoxName.Size = new System.Drawing.Size(253, 22);
			textBoxName.TabIndex = 6;
			// 
			// label7
			// 
			label7.AutoEllipsis = true;
			label7.AutoSize = true;
			label7.BackColor = System.Drawing.SystemColors.Window;
			label7.Location = new System.Drawing.Point(21, 20);
			label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(49, 17);
			label7.TabIndex = 5;
			label7.Text = "Name:";
			// 
			// DataModelNameControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(panelName);
			Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			Name = "DataModelNameControl";
			Size = new System.Drawing.Size(673, 59);
			panelName.ResumeLayout(false);
			panelName.PerformLayout();
			ResumeLayout(false);
		}
	}
}
