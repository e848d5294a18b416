/*
 * Adds EDI destination settings to the source options page: a test indicator, a
 * multiple-transaction-types flag and a byte-order-mark flag. RefreshView copies the current
 * values into the controls with _Refreshing set, so the change handlers ignore those assignments.
 * Each handler writes one control back to its setting. DataflowItemDataEdiFileDestination must be
 * assigned before RefreshView runs, because the refresh and two of the handlers dereference it.
 */
namespace Selmerel.Transfer.Wizards
{
	using System;
	using System.ComponentModel;
    using Selmerel.Localization;
    using Selmerel.Transfer.Dataflow;
    using Selmerel.Edi;

    internal class EdiDestinationOptionsControl : EdiSourceOptionsControl
	{
		private System.Windows.Forms.TextBox textBoxTestIndicator;
		private System.Windows.Forms.CheckBox checkBoxContainsMultipleTransaction;
		private System.Windows.Forms.CheckBox checkBoxOmitBOM;
		private System.Windows.Forms.Label labelTestIndicator;

		protected override void RefreshView()
		{
			base.RefreshView ();

			_Refreshing = true;

			// Only a non-null test indicator is copied, so a null value leaves the box's previous
			// text in place.
			if (EdiDocumentOptions.TestIndicator != null)
			{
				textBoxTestIndicator.Text = EdiDocumentOptions.TestIndicator;
			}
			checkBoxContainsMultipleTransaction.Checked = DataflowItemDataEdiFileDestination.HasMultipleTransactionTypes;
			checkBoxOmitBOM.Checked = EdiDocumentOptions.OmitBOM;
			_Refreshing = false;
		}
		
		/// <summary>
		/// Holds the destination item whose HasMultipleTransactionTypes and Options.OmitBOM these
		/// controls edit; nothing in this class creates it.
		/// </summary>
		public DataflowItemDataEdiFileDestination DataflowItemDataEdiFileDestination { get; set; }

		private void textBoxTestIndicator_TextChanged(object sender, System.EventArgs e)
		{
			if (_Refreshing) return;

			EdiDocumentOptions.TestIndicator = textBoxTestIndicator.Text;
		}

		private void checkBoxContainsMultipleTransaction_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_Refreshing) return;

			DataflowItemDataEdiFileDestination.HasMultipleTransactionTypes = checkBoxContainsMultipleTransaction.Checked;
		}

		private void checkBoxOmitBOM_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;

			DataflowItemDataEdiFileDestination.Options.OmitBOM = checkBoxOmitBOM.Checked;
		}

		public EdiDestinationOptionsControl()
		{
			InitializeComponent();		
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBoxTestIndicator = new System.Windows.Forms.TextBox();
			this.labelTestIndicator = new System.Windows.Forms.Label();
			this.checkBoxContainsMultipleTransaction = new System.Windows.Forms.CheckBox();
			this.checkBoxOmitBOM = new System.Windows.Forms.CheckBox();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBody
			// 
			this.panelBody.Location = new System.Drawing.Point(0, 201);
			this.panelBody.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panelBody.Size = new System.Drawing.Size(666, 283);
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.checkBoxOmitBOM);
			this.panelTop.Controls.Add(this.checkBoxContainsMultipleTransaction);
			this.panelTop.Controls.Add(this.textBoxTestIndicator);
			this.panelTop.Controls.Add(this.labelTestIndicator);
			this.panelTop.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.panelTop.Size = new System.Drawing.Size(666, 201);
			this.panelTop.Controls.SetChildIndex(this.filePathTextBoxAndButtonControl2, 0);
			this.panelTop.Controls.SetChildIndex(this.label1, 0);
			this.panelTop.Controls.SetChildIndex(this.label2, 0);
			this.panelTop.Controls.SetChildIndex(this.labelTestIndicator, 0);
			this.panelTop.Controls.SetChildIndex(this.textBoxTestIndicator, 0);
			this.panelTop.Controls.SetChildIndex(this.checkBoxContainsMultipleTransaction, 0);
			this.panelTop.Controls.SetChildIndex(this.checkBoxOmitBOM, 0);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(9, 8);
			this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label1.Size = new System.Drawing.Size(88, 17);
			// 
			// filePathTextBoxAndButtonControl2
			// 
			this.filePathTextBoxAndButtonControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.filePathTextBoxAndButtonControl2.Margin = new System.Windows.Forms.Padding(3, 3, 3, 3);
			this.filePathTextBoxAndButtonControl2.Size = new System.Drawing.Size(549, 65);
			// 
			// label2
			// 
			this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			// 
			// textBoxTestIndicator
			// 
			this.textBoxTestIndicator.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxTestIndicator.Location = new System.Drawing.Point(103, 101);
			this.textBoxTestIndicator.Name = "textBoxTestIndicator";
			this.textBoxTestIndicator.Size = new System.Drawing.Size(204, 20);
			this.textBoxTestIndicator.TabIndex = 22;
			this.textBoxTestIndicator.TextChanged += new System.EventHandler(this.textBoxTestIndicator_TextChanged);
			// 
			// labelTestIndicator
			// 
			this.labelTestIndicator.AutoEllipsis = true;
			this.labelTestIndicator.BackColor = System.Drawing.SystemColors.Window;
			this.labelTestIndicator.Location = new System.Drawing.Point(9, 104);
			this.labelTestIndicator.Name = "labelTestIndicator";
			this.labelTestIndicator.Size = new System.Drawing.Size(88, 17);
			this.labelTestIndicator.TabIndex = 21;
			this.labelTestIndicator.Text = "Test Indicator:";
			// 
			// checkBoxContainsMultipleTransaction
			// 
			this.checkBoxContainsMultipleTransaction.AutoSize = true;
			this.checkBoxContainsMultipleTransaction.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxContainsMultipleTransaction.Location = new System.Drawing.Point(103, 131);
			this.checkBoxContainsMultipleTransaction.Name = "checkBoxContainsMultipleTransaction";
			this.checkBoxContainsMultipleTransaction.Size = new System.Drawing.Size(197, 17);
			this.checkBoxContainsMultipleTransaction.TabIndex = 23;
			this.checkBoxContainsMultipleTransaction.Text = "Contains Multiple Transaction Types";
			this.checkBoxContainsMultipleTransaction.UseVisualStyleBackColor = false;
			this.checkBoxContainsMultipleTransaction.CheckedChanged += new System.EventHandler(this.checkBoxContainsMultipleTransaction_CheckedChanged);
			// 
			// checkBoxOmitBOM
			// 
			this.checkBoxOmitBOM.AutoSize = true;
			this.checkBoxOmitBOM.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxOmitBOM.Location = new System.Drawing.Point(103, 158);
			this.checkBoxOmitBOM.Name = "checkBoxOmitBOM";
			this.checkBoxOmitBOM.Size = new System.Drawing.Size(130, 17);
			this.checkBoxOmitBOM.TabIndex = 24;
			this.checkBoxOmitBOM.Text = "Omit Byte Order Mark ";
			this.checkBoxOmitBOM.UseVisualStyleBackColor = false;
			this.checkBoxOmitBOM.CheckedChanged += new System.EventHandler(this.checkBoxOmitBOM_CheckedChanged);
			// 
			// EdiDestinationOptionsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.Name = "EdiDestinationOptionsControl";
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region Language Support

		/// <summary>
		/// Replaces the label and multiple-transaction check box text with localized strings after
		/// the base texts are set; the BOM check box keeps its designer text.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			//
			// labelTestIndicator
			//
			this.labelTestIndicator.Text = Localizable.Controls.EdiDestinationOptionsControl_labelTestIndicator_Text;
			//
			// checkBoxContainsMultipleTransaction
			//
			this.checkBoxContainsMultipleTransaction.Text = Localizable.Controls.EdiDestinationOptionsControl_checkBoxContainsMultipleTransaction_Text;

		}

		#endregion
	}
}
