/*
 * A user control with a body panel that fills it and a bottom strip holding OK and Cancel
 * BitmapButtons docked right. The buttons carry DialogResult.OK and DialogResult.Cancel. Derived
 * controls put their content in panelBody and override the empty click handlers. The captions can
 * be set through write-only properties, and LocalizeStrings sets both to localized text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Summary description for OKCancelDialog.
	/// </summary>
	public class OKCancelDialogControl : BaseUserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		protected BitmapButton bitmapButtonOK;
		protected BitmapButton bitmapButtonCancel;
		protected Panel panelBotom;
		public Panel panelBody;

		public OKCancelDialogControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Write-only. Any later LocalizeStrings call replaces this text with the localized
		/// caption.
		/// </summary>
		public string OKButtonText 
		{
			set
			{
				bitmapButtonOK.Text = value;
			}
		} 

		public string CancelButtonText
		{
			set
			{
				bitmapButtonCancel.Text = value;
			}
		} 
	
		/// <summary>
		/// Empty by default. The button's DialogResult property still sets the result of the form
		/// that contains this control.
		/// </summary>
		protected virtual void bitmapButtonOK_Click(object sender, EventArgs e)
		{
		}

		protected virtual void bitmapButtonCancel_Click(object sender, EventArgs e)
		{

		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			bitmapButtonOK.Text = Localizable.Controls.OKCancelDialogControl_bitmapButtonOK_Text;
			bitmapButtonCancel.Text = Localizable.Controls.OKCancelDialogControl_bitmapButtonCancel_Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelBotom = new Panel();
			this.bitmapButtonOK = new BitmapButton();
			this.bitmapButtonCancel = new BitmapButton();
			this.panelBody = new Panel();
			this.panelBotom.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBotom
			// 
			this.panelBotom.BackColor = SystemColors.Window;
			this.panelBotom.Controls.Add(this.bitmapButtonOK);
			this.panelBotom.Controls.Add(this.bitmapButtonCancel);
			this.panelBotom.Dock = DockStyle.Bottom;
			this.panelBotom.Location = new Point(0, 130);
			this.panelBotom.Margin = new Padding(4);
			this.panelBotom.Name = "panelBotom";
			this.panelBotom.Size = new Size(371, 28);
			this.panelBotom.TabIndex = 3;
			// 
			// bitmapButtonOK
			// 
			this.bitmapButtonOK.AutoSize = true;
			this.bitmapButtonOK.BackColor = SystemColors.Window;
			this.bitmapButtonOK.DialogResult = DialogResult.OK;
			this.bitmapButtonOK.DisabledImage = "";
			this.bitmapButtonOK.Dock = DockStyle.Right;
			this.bitmapButtonOK.Image = "";
			this.bitmapButtonOK.ImageAlign = ContentAlignment.MiddleLeft;
			this.bitmapButtonOK.Location = new Point(185, 0);
			this.bitmapButtonOK.Margin = new Padding(4);
			this.bitmapButtonOK.Name = "bitmapButtonOK";
			this.bitmapButtonOK.Size = new Size(93, 28);
			this.bitmapButtonOK.TabIndex = 26;
			this.bitmapButtonOK.Text = "OK";
			this.bitmapButtonOK.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.bitmapButtonOK.UseVisualStyleBackColor = false;
			this.bitmapButtonOK.Click += new EventHandler(this.bitmapButtonOK_Click);
			// 
			// bitmapButtonCancel
			// 
			this.bitmapButtonCancel.AutoSize = true;
			this.bitmapButtonCancel.BackColor = SystemColors.Window;
			this.bitmapButtonCancel.DialogResult = DialogResult.Cancel;
			this.bitmapButtonCancel.DisabledImage = "";
			this.bitmapButtonCancel.Dock = DockStyle.Right;
			this.bitmapButtonCancel.Image = "";
			this.bitmapButtonCancel.ImageAlign = ContentAlignment.MiddleLeft;
			this.bitmapButtonCancel.Location = new Point(278, 0);
			this.bitmapButtonCancel.Margin = new Padding(4);
			this.bitmapButtonCancel.Name = "bitmapButtonCancel";
			this.bitmapButtonCancel.Size = new Size(93, 28);
			this.bitmapButtonCancel.TabIndex = 30;
			this.bitmapButtonCancel.Text = "Cancel";
			this.bitmapButtonCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.bitmapButtonCancel.UseVisualStyleBackColor = false;
			this.bitmapButtonCancel.Click += new EventHandler(this.bitmapButtonCancel_Click);
			// 
			// panelBody
			// 
			this.panelBody.BackColor = SystemColors.Window;
			this.panelBody.Dock = DockStyle.Fill;
			this.panelBody.Location = new Point(0, 0);
			this.panelBody.Margin = new Padding(4);
			this.panelBody.Name = "panelBody";
			this.panelBody.Size = new Size(371, 130);
			this.panelBody.TabIndex = 2;
			// 
			// OKCancelDialogControl
			// 
			this.AutoScaleDimensions = new SizeF(8F, 16F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.panelBody);
			this.Controls.Add(this.panelBotom);
			this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			this.Margin = new Padding(4);
			this.Name = "OKCancelDialogControl";
			this.helpProvider.SetShowHelp(this, true);
			this.Size = new Size(371, 158);
			this.panelBotom.ResumeLayout(false);
			this.panelBotom.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
