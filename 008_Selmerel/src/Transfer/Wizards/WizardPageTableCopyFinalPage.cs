/*
 * Closing page of the table-copy wizard, which shows one localized text label and holds the batch
 * like the other pages.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
	public class WizardPageTableCopyFinalPage : WizardPageBase, IWizardPageDbBatch, IEditorPage
	{
		#region Interface & Overrides

		public WizardPageTableCopyFinalPage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Specifies the batch for the current settings <seealso cref="WizardPageBase.Setting"/>
		/// </summary>
		public TransferBatchTableCopy Batch
		{
			get { return _Batch; }
			set
			{
				// Assigning a batch only runs the base page's setting-change handling.
				_Batch = value;
				OnSettingChanged();
			}
		}

		protected override void OnSettingChanged()
		{
			base.OnSettingChanged();
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			// The designer's placeholder text is replaced here by the localized text.
			label1.Text = Localization.Localizable.Controls.WizardPageTableCopyFinalPage_label1_Text;
		}

		#endregion

		#region Private Fields

		private Selmerel.Transfer.TransferBatchTableCopy _Batch;
		private IContainer components;
		private Label label1;

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Location = new System.Drawing.Point(222, 191);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(334, 21);
			this.label1.TabIndex = 0;
			this.label1.Text = "Final Page Text Goes Here";
			//
			// WizardPageTableCopyFinalPage
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.Name = "WizardPageTableCopyFinalPage";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
