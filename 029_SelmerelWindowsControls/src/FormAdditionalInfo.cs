/*
 * Shows a dialog for editing a DatabaseInfo's extra connection-string text and its connection and
 * command timeouts. Assigning CurrentInstance keeps the caller's object and a clone of it.
 * RefreshView then fills the controls from the clone, with a flag set that makes every change
 * handler return early. User edits in the text box and the two number boxes write only to the
 * clone. OK copies those three values back onto the caller's object and closes, while Cancel
 * closes without touching it.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	public class FormAdditionalInfo : OKCancelDialogForm
	{
		/// <summary>
		/// Working clone that the change handlers edit; the CurrentInstance getter returns this,
		/// not the object that was assigned.
		/// </summary>
		private DatabaseInfo _CurrentInstance;
		private bool _ModifiedByRefresh;
		/// <summary>
		/// The caller's object, which only the OK handler writes to.
		/// </summary>
		private DatabaseInfo _OriginalObject;

		/// <summary>
		/// The TextChanged handlers are attached after InitializeComponent because the number boxes
		/// exist only from then on; their ValueChanged handlers are attached inside
		/// InitializeComponent.
		/// </summary>
		public FormAdditionalInfo()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.numericUpDownCommandTimeOut.TextChanged += new System.EventHandler(this.numericUpDownCommandTimeOut_TextChanged);
			this.numericUpDownConnectionTimeOut.TextChanged += new System.EventHandler(this.numericUpDownConnectionTimeOut_TextChanged);
		}

		public DatabaseInfo CurrentInstance
		{
			get { return this._CurrentInstance; }
			// The value must not be null, since Clone is called on it; the refresh runs after the
			// clone so the controls show the copy that will be edited.
			set
			{
				this._OriginalObject = value;
				this._CurrentInstance = (DatabaseInfo)value.Clone();
				this.RefreshView();
			}
		}

		private void RefreshView()
		{
			// Set before the control assignments so the TextChanged and ValueChanged events they
			// fire do not write back into the clone.
			this._ModifiedByRefresh = true;

			this.textBoxAdditionalConnectionInfo.Text = this.CurrentInstance.AdditionalConnectionString;
			// NumericUpDown throws if the value lies outside 0 to 100000, the default minimum and
			// the maximum set in InitializeComponent.
			this.numericUpDownConnectionTimeOut.Value = this.CurrentInstance.ConnectionTimeOut;
			this.numericUpDownCommandTimeOut.Value = this.CurrentInstance.CommandTimeOut;

			this._ModifiedByRefresh = false;
		}

		private void textBox_TextChanged(object sender, System.EventArgs e)
		{
			if(this._ModifiedByRefresh == true) return;
			// The text is trimmed, so typing "  a=1 " stores "a=1".
			this.CurrentInstance.AdditionalConnectionString = this.textBoxAdditionalConnectionInfo.Text.Trim();
		}

		private void numericUpDownConnectionTimeOut_ValueChanged(object sender, System.EventArgs e)
		{
			if(this._ModifiedByRefresh == true) return;
			this.CurrentInstance.ConnectionTimeOut = (int)this.numericUpDownConnectionTimeOut.Value;
		}

		private void numericUpDownCommandTimeOut_ValueChanged(object sender, System.EventArgs e)
		{
			if(this._ModifiedByRefresh == true) return;
			this.CurrentInstance.CommandTimeOut = (int)this.numericUpDownCommandTimeOut.Value;
		}

        /// <summary>
        /// Each number box writes its Value to the clone from both TextChanged and ValueChanged, by
        /// cast in one and Convert.ToInt32 in the other; with no decimal places set, both give the
        /// same whole number.
        /// </summary>
        private void numericUpDownConnectionTimeOut_TextChanged(object sender, EventArgs e)
        {
            if (this._ModifiedByRefresh == true) return;
            this.CurrentInstance.ConnectionTimeOut = Convert.ToInt32(this.numericUpDownConnectionTimeOut.Value);
        }

        private void numericUpDownCommandTimeOut_TextChanged(object sender, EventArgs e)
        {
            if (this._ModifiedByRefresh == true) return;
            this.CurrentInstance.CommandTimeOut = Convert.ToInt32(this.numericUpDownCommandTimeOut.Value);
        }

        protected override void bitmapButtonOK_Click(object sender, System.EventArgs e)
		{
			// Only these three fields are copied back; any other difference in the clone is
			// dropped.
			this._OriginalObject.AdditionalConnectionString = this.CurrentInstance.AdditionalConnectionString;
			this._OriginalObject.ConnectionTimeOut = this.CurrentInstance.ConnectionTimeOut;
			this._OriginalObject.CommandTimeOut = this.CurrentInstance.CommandTimeOut;

			this.Close();
		}

		protected override void bitmapButtonCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		#region StringLocalization

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			this.groupBoxAdditionalConnectionInfo.Text = Localizable.Controls.FormAdditionalInfo_groupBoxAdditionalConnectionInfo_Text;
			this.groupBoxTimeOuts.Text = Localizable.Controls.FormAdditionalInfo_groupBoxTimeOuts_Text;
			this.labelConnectionTimeOut.Text = Localizable.Controls.FormAdditionalInfo_labelConnectionTimeOut_Text;
			this.labelCommandTimeout.Text = Localizable.Controls.FormAdditionalInfo_labelCommandTimeout_Text;
			this.Text = Localizable.Controls.FormAdditionalInfo_Text;

		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TextBox textBoxAdditionalConnectionInfo;
		private System.Windows.Forms.Panel panelAdditionalInfo;
		private System.Windows.Forms.GroupBox groupBoxAdditionalConnectionInfo;
		private System.Windows.Forms.GroupBox groupBoxTimeOuts;
		private System.Windows.Forms.Label labelConnectionTimeOut;
		private System.Windows.Forms.Label labelCommandTimeout;
		private System.Windows.Forms.NumericUpDown numericUpDownCommandTimeOut;
		private System.Windows.Forms.NumericUpDown numericUpDownConnectionTimeOut;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			
			base.Dispose(disposing);
		}

		/// <summary>
		/// The timeouts group is docked to the top at 102 pixels high, and the connection-info
		/// group fills the rest; both number boxes allow at most 100000.
		/// </summary>
		private void InitializeComponent()
		{
            this.textBoxAdditionalConnectionInfo = new System.Windows.Forms.TextBox();
            this.panelAdditionalInfo = new System.Windows.Forms.Panel();
            this.groupBoxAdditionalConnectionInfo = new System.Windows.Forms.GroupBox();
            this.groupBoxTimeOuts = new System.Windows.Forms.GroupBox();
            this.numericUpDownCommandTimeOut = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownConnectionTimeOut = new System.Windows.Forms.NumericUpDown();
            this.labelConnectionTimeOut = new System.Windows.Forms.Label();
            this.labelCommandTimeout = new System.Windows.Forms.Label();
            this.panelBody.SuspendLayout();
            this.panelAdditionalInfo.SuspendLayout();
            this.groupBoxAdditionalConnectionInfo.SuspendLayout();
            this.groupBoxTimeOuts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCommandTimeOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownConnectionTimeOut)).BeginInit();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.panelAdditionalInfo);
            this.panelBody.Margin = new System.Windows.Forms.Padding(5);
            this.panelBody.Size = new System.Drawing.Size(643, 336);
            // 
            // textBoxAdditionalConnectionInfo
            // 
            this.textBoxAdditionalConnectionInfo.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxAdditionalConnectionInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxAdditionalConnectionInfo.Location = new System.Drawing.Point(4, 19);
            this.textBoxAdditionalConnectionInfo.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxAdditionalConnectionInfo.Multiline = true;
            this.textBoxAdditionalConnectionInfo.Name = "textBoxAdditionalConnectionInfo";
            this.textBoxAdditionalConnectionInfo.Size = new System.Drawing.Size(635, 211);
            this.textBoxAdditionalConnectionInfo.TabIndex = 1;
            this.textBoxAdditionalConnectionInfo.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // panelAdditionalInfo
            // 
            this.panelAdditionalInfo.BackColor = System.Drawing.SystemColors.Window;
            this.panelAdditionalInfo.Controls.Add(this.groupBoxAdditionalConnectionInfo);
            this.panelAdditionalInfo.Controls.Add(this.groupBoxTimeOuts);
            this.panelAdditionalInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAdditionalInfo.Location = new System.Drawing.Point(0, 0);
            this.panelAdditionalInfo.Margin = new System.Windows.Forms.Padding(4);
            this.panelAdditionalInfo.Name = "panelAdditionalInfo";
            this.panelAdditionalInfo.Size = new System.Drawing.Size(643, 336);
            this.panelAdditionalInfo.TabIndex = 3;
            // 
            // groupBoxAdditionalConnectionInfo
            // 
            this.groupBoxAdditionalConnectionInfo.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxAdditionalConnectionInfo.Controls.Add(this.textBoxAdditionalConnectionInfo);
            this.groupBoxAdditionalConnectionInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxAdditionalConnectionInfo.Location = new System.Drawing.Point(0, 102);
            this.groupBoxAdditionalConnectionInfo.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxAdditionalConnectionInfo.Name = "groupBoxAdditionalConnectionInfo";
            this.groupBoxAdditionalConnectionInfo.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxAdditionalConnectionInfo.Size = new System.Drawing.Size(643, 234);
            this.groupBoxAdditionalConnectionInfo.TabIndex = 0;
            this.groupBoxAdditionalConnectionInfo.TabStop = false;
            this.groupBoxAdditionalConnectionInfo.Text = "Name Value Pairs to be Appended to Connection String :";
            // 
            // groupBoxTimeOuts
            // 
            this.groupBoxTimeOuts.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxTimeOuts.Controls.Add(this.numericUpDownCommandTimeOut);
            this.groupBoxTimeOuts.Controls.Add(this.numericUpDownConnectionTimeOut);
            this.groupBoxTimeOuts.Controls.Add(this.labelConnectionTimeOut);
            this.groupBoxTimeOuts.Controls.Add(this.labelCommandTimeout);
            this.groupBoxTimeOuts.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxTimeOuts.Location = new System.Drawing.Point(0, 0);
            this.groupBoxTimeOuts.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxTimeOuts.Name = "groupBoxTimeOuts";
            this.groupBoxTimeOuts.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxTimeOuts.Size = new System.Drawing.Size(643, 102);
            this.groupBoxTimeOuts.TabIndex = 5;
            this.groupBoxTimeOuts.TabStop = false;
            this.groupBoxTimeOuts.Text = "Timeout Values (in Seconds) :";
            // 
            // numericUpDownCommandTimeOut
            // 
            this.numericUpDownCommandTimeOut.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownCommandTimeOut.Location = new System.Drawing.Point(239, 64);
            this.numericUpDownCommandTimeOut.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownCommandTimeOut.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericUpDownCommandTimeOut.Name = "numericUpDownCommandTimeOut";
            this.numericUpDownCommandTimeOut.Size = new System.Drawing.Size(160, 22);
            this.numericUpDownCommandTimeOut.TabIndex = 6;
            this.numericUpDownCommandTimeOut.ValueChanged += new System.EventHandler(this.numericUpDownCommandTimeOut_ValueChanged);
            // 
            // numericUpDownConnectionTimeOut
            // 
            this.numericUpDownConnectionTimeOut.BackColor = System.Drawing.SystemColors.Window;
            this.numericUpDownConnectionTimeOut.Location = new System.Drawing.Point(239, 31);
            this.numericUpDownConnectionTimeOut.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownConnectionTimeOut.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericUpDownConnectionTimeOut.Name = "numericUpDownConnectionTimeOut";
            this.numericUpDownConnectionTimeOut.Size = new System.Drawing.Size(160, 22);
            this.numericUpDownConnectionTimeOut.TabIndex = 5;
            this.numericUpDownConnectionTimeOut.ValueChanged += new System.EventHandler(this.numericUpDownConnectionTimeOut_ValueChanged);
            // 
            // labelConnectionTimeOut
            // 
            this.labelConnectionTimeOut.BackColor = System.Drawing.SystemColors.Window;
            this.labelConnectionTimeOut.Location = new System.Drawing.Point(31, 33);
            this.labelConnectionTimeOut.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelConnectionTimeOut.Name = "labelConnectionTimeOut";
            this.labelConnectionTimeOut.Size = new System.Drawing.Size(200, 21);
            this.labelConnectionTimeOut.TabIndex = 3;
            this.labelConnectionTimeOut.Text = "Connection Timeout :";
            // 
            // labelCommandTimeout
            // 
            this.labelCommandTimeout.BackColor = System.Drawing.SystemColors.Window;
            this.labelCommandTimeout.Location = new System.Drawing.Point(31, 66);
            this.labelCommandTimeout.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelCommandTimeout.Name = "labelCommandTimeout";
            this.labelCommandTimeout.Size = new System.Drawing.Size(200, 21);
            this.labelCommandTimeout.TabIndex = 4;
            this.labelCommandTimeout.Text = "Command Timeout :";
            // 
            // FormAdditionalInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(643, 364);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.Name = "FormAdditionalInfo";
            this.ShowCancel = true;
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Additional Connection Info";
            this.panelBody.ResumeLayout(false);
            this.panelAdditionalInfo.ResumeLayout(false);
            this.groupBoxAdditionalConnectionInfo.ResumeLayout(false);
            this.groupBoxAdditionalConnectionInfo.PerformLayout();
            this.groupBoxTimeOuts.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCommandTimeOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownConnectionTimeOut)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

	}
}
