/*
 * Wizard page of reader options for a SQL query source. It holds a checkbox bound to the source
 * layout's DbReaderOptions.TrimStrings and a DynamicLayoutControl showing the page's ItemData.
 * OnSettingChanged loads both while _ChangedProgrammatically is set, so the checkbox handler
 * writes TrimStrings only on user clicks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(Title = "SQL Query Properties", ImageName = "SqlPage", Tooltip = "Options for SQL Query Source")]
	public class WizardPageSqlQuerySourceOptions : WizardPageBase
	{
		private bool _ChangedProgrammatically;
		private System.ComponentModel.IContainer components;
		private CheckBox checkBoxTrimStrings;
		private DynamicLayoutControl dynamicLayoutControl1;

		/// <summary>
		/// A direct cast of Setting.Source to DbLayout, so a source of any other type throws
		/// InvalidCastException whenever the options are read or written.
		/// </summary>
		private DbReaderOptions Options
		{
			get
			{
				return ((DbLayout)this.Setting.Source).ReaderOptions;
			}
		}

		public WizardPageSqlQuerySourceOptions()
		{
			this.InitializeComponent();
			this.checkBoxTrimStrings.CheckedChanged += new EventHandler(this.CheckBoxTrimStrings_CheckedChanged);
		}

		protected override void OnSettingChanged()
		{
			this._ChangedProgrammatically = true;
			base.OnSettingChanged();
			this.checkBoxTrimStrings.Checked = this.Options.TrimStrings;
			// Direct cast: ItemData must implement ISupportsDynamicLayout, or loading the setting
			// throws.
			this.dynamicLayoutControl1.Item = (ISupportsDynamicLayout)this.ItemData;
			this._ChangedProgrammatically = false;
		}

		private void CheckBoxTrimStrings_CheckedChanged(object sender, EventArgs e)
		{
			if (this._ChangedProgrammatically)
			{
				return;
			}
			this.Options.TrimStrings = this.checkBoxTrimStrings.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.checkBoxTrimStrings = new CheckBox();
			this.dynamicLayoutControl1 = new DynamicLayoutControl();
			this.SuspendLayout();
			// 
			// checkBoxTrimStrings
			// 
			this.checkBoxTrimStrings.AutoSize = true;
			this.checkBoxTrimStrings.BackColor = SystemColors.Window;
			this.checkBoxTrimStrings.Location = new Point(13, 12);
			this.checkBoxTrimStrings.Name = "checkBoxTrimStrings";
			this.checkBoxTrimStrings.Size = new Size(122, 17);
			this.checkBoxTrimStrings.TabIndex = 5;
			this.checkBoxTrimStrings.Text = "Trim Trailing Spaces";
			this.checkBoxTrimStrings.UseVisualStyleBackColor = false;
			// 
			// dynamicLayoutControl1
			// 
			this.dynamicLayoutControl1.AllowSkinning = true;
			this.dynamicLayoutControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.dynamicLayoutControl1.ApplyControlFormatting = false;
			this.dynamicLayoutControl1.AutoScroll = true;
			this.dynamicLayoutControl1.Item = null;
			this.dynamicLayoutControl1.Location = new Point(13, 49);
			this.dynamicLayoutControl1.Name = "dynamicLayoutControl1";
			this.dynamicLayoutControl1.Size = new Size(499, 93);
			this.dynamicLayoutControl1.TabIndex = 6;
			// 
			// WizardPageSqlQuerySourceOptions
			// 
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.dynamicLayoutControl1);
			this.Controls.Add(this.checkBoxTrimStrings);
			this.Name = "WizardPageSqlQuerySourceOptions";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
