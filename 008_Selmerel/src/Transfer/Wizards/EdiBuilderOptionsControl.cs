/*
 * Extends the parser options page for an EDI builder step, building its message list from the
 * partner's outbound transaction maps. It adds two check boxes and a test indicator box that edit
 * the document options and the builder item. RefreshView pushes stored values into the controls
 * while _Refreshing is set, so the change handlers skip writing them back. User edits then flow
 * the other way through those handlers. The test indicator group is enabled only while the
 * envelope is included.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
	public class EdiBuilderOptionsControl : EdiParserOptionsControl
	{
		private TextBox textBoxTestIndicator;
		private GroupBox groupBox1;
		private CheckBox checkBoxIncludeEnvelop;
		private CheckBox checkBoxPrettyPrint;
		private Label labelTestIndicator;

		public EdiBuilderOptionsControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Mirrors the base version but reads OutboundTransactions instead of InboundTransactions,
		/// taking ID, repository type, version and description from each map.
		/// </summary>
		protected override List<EdiItemInfo> GetMessagesFromMap()
        {
			var ediOptions = (EdiDocumentOptions)EdiTransactionOptions;

			var items = new List<EdiItemInfo>();
			foreach (TransactionMap map in ediOptions.Partner.DialectSetting.OutboundTransactions)
			{
				items.Add(
					new EdiItemInfo()
					{
						ID = map.GetLocalTxnId(),
						RepositoryType = map.GetLocalEdiRepositoryType(),
						Version = map.LocalTxnVersion,
						Description = map.GetLocalTxnDescription()
					});
			}

			return items;
		}

		/// <summary>
		/// Casts the parser item held by the base class, so the cast throws if some other parser
		/// type was assigned there.
		/// </summary>
		private DataflowItemDataEdiBuilder EdiBuilder
		{
			get { return (DataflowItemDataEdiBuilder)DataflowItemDataEdiParser; }
		}

		protected override void RefreshView()
		{
			base.RefreshView();

			// The base RefreshView clears _Refreshing on its way out, so it is set again here
			// before any control is changed.
			_Refreshing = true;

			checkBoxPrettyPrint.Checked = ((EdiDocumentOptions)EdiTransactionOptions).PrettyPrint;
			checkBoxIncludeEnvelop.Checked = EdiBuilder.IncludeEnvelope;

			SetEnabling();

			// A null TestIndicator leaves whatever text the box already holds.
			if (((EdiDocumentOptions)EdiTransactionOptions).TestIndicator != null)
			{
				textBoxTestIndicator.Text = ((EdiDocumentOptions)EdiTransactionOptions).TestIndicator;
			}
			
			_Refreshing = false;
		}

		private void SetEnabling()
		{
			groupBox1.Enabled = EdiBuilder.IncludeEnvelope;
		}

		private void textBoxTestIndicator_TextChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;

			((EdiDocumentOptions)EdiTransactionOptions).TestIndicator = textBoxTestIndicator.Text;
		}

		private void checkBoxPrettyPrint_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;

			((EdiDocumentOptions)EdiTransactionOptions).PrettyPrint = checkBoxPrettyPrint.Checked;
		}

		private void checkBoxIncludeEnvelop_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;

			EdiBuilder.IncludeEnvelope = checkBoxIncludeEnvelop.Checked;
			// Runs after the builder is updated so the test indicator group follows the new
			// envelope setting at once.
			SetEnabling();
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelTestIndicator = new System.Windows.Forms.Label();
			this.textBoxTestIndicator = new System.Windows.Forms.TextBox();
			this.checkBoxPrettyPrint = new System.Windows.Forms.CheckBox();
			this.checkBoxIncludeEnvelop = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.panelTop.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			//
			// labelMessage
			//
			this.labelMessage.Location = new System.Drawing.Point(3, 106);
			this.labelMessage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			//
			// panelBody
			//
			this.panelBody.Location = new System.Drawing.Point(0, 288);
			this.panelBody.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
			this.panelBody.Size = new System.Drawing.Size(661, 203);
			//
			// panelTop
			//
			this.panelTop.Controls.Add(this.groupBox1);
			this.panelTop.Controls.Add(this.checkBoxIncludeEnvelop);
			this.panelTop.Controls.Add(this.checkBoxPrettyPrint);
			this.panelTop.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
			this.panelTop.Size = new System.Drawing.Size(661, 288);
			this.panelTop.Controls.SetChildIndex(this.label2, 0);
			this.panelTop.Controls.SetChildIndex(this.filePathTextBoxAndButtonControl2, 0);
			this.panelTop.Controls.SetChildIndex(this.label1, 0);
			this.panelTop.Controls.SetChildIndex(this.labelMessage, 0);
			this.panelTop.Controls.SetChildIndex(this.comboBoxMessage, 0);
			this.panelTop.Controls.SetChildIndex(this.checkBoxPrettyPrint, 0);
			this.panelTop.Controls.SetChildIndex(this.checkBoxIncludeEnvelop, 0);
			this.panelTop.Controls.SetChildIndex(this.groupBox1, 0);
			//
			// labelTestIndicator
			//
			this.labelTestIndicator.BackColor = System.Drawing.SystemColors.Window;
			this.labelTestIndicator.Location = new System.Drawing.Point(9, 30);
			this.labelTestIndicator.Name = "labelTestIndicator";
			this.labelTestIndicator.Size = new System.Drawing.Size(98, 17);
			this.labelTestIndicator.TabIndex = 19;
			this.labelTestIndicator.Text = "Test Indicator:";
			//
			// textBoxTestIndicator
			//
			this.textBoxTestIndicator.BackColor = System.Drawing.SystemColors.Window;
			this.textBoxTestIndicator.Location = new System.Drawing.Point(113, 28);
			this.textBoxTestIndicator.Name = "textBoxTestIndicator";
			this.textBoxTestIndicator.Size = new System.Drawing.Size(204, 20);
			this.textBoxTestIndicator.TabIndex = 20;
			this.textBoxTestIndicator.TextChanged += new System.EventHandler(this.textBoxTestIndicator_TextChanged);
			//
			// checkBoxPrettyPrint
			//
			this.checkBoxPrettyPrint.AutoSize = true;
			this.checkBoxPrettyPrint.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxPrettyPrint.Location = new System.Drawing.Point(100, 165);
			this.checkBoxPrettyPrint.Name = "checkBoxPrettyPrint";
			this.checkBoxPrettyPrint.Size = new System.Drawing.Size(77, 17);
			this.checkBoxPrettyPrint.TabIndex = 21;
			this.checkBoxPrettyPrint.Text = "Pretty Print";
			this.checkBoxPrettyPrint.UseVisualStyleBackColor = false;
			this.checkBoxPrettyPrint.CheckedChanged += new System.EventHandler(this.checkBoxPrettyPrint_CheckedChanged);
			//
			// checkBoxIncludeEnvelop
			//
			this.checkBoxIncludeEnvelop.AutoSize = true;
			this.checkBoxIncludeEnvelop.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxIncludeEnvelop.Location = new System.Drawing.Point(100, 188);
			this.checkBoxIncludeEnvelop.Name = "checkBoxIncludeEnvelop";
			this.checkBoxIncludeEnvelop.Size = new System.Drawing.Size(109, 17);
			this.checkBoxIncludeEnvelop.TabIndex = 22;
			this.checkBoxIncludeEnvelop.Text = "Include Envelope";
			this.checkBoxIncludeEnvelop.UseVisualStyleBackColor = false;
			this.checkBoxIncludeEnvelop.CheckedChanged += new System.EventHandler(this.checkBoxIncludeEnvelop_CheckedChanged);
			//
			// groupBox1
			//
			this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
			this.groupBox1.Controls.Add(this.labelTestIndicator);
			this.groupBox1.Controls.Add(this.textBoxTestIndicator);
			this.groupBox1.Location = new System.Drawing.Point(100, 210);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(425, 68);
			this.groupBox1.TabIndex = 23;
			this.groupBox1.TabStop = false;
			//
			// EdiBuilderOptionsControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "EdiBuilderOptionsControl";
			this.Size = new System.Drawing.Size(661, 491);
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		#region Language Support

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			//
			// labelTestIndicator
			//
			this.labelTestIndicator.Text = Localizable.Controls.EdiBuilderOptionsControl_labelTestIndicator_Text;
			//
			// checkBoxPrettyPrint
			//
			this.checkBoxPrettyPrint.Text = Localizable.Controls.EdiBuilderOptionsControl_checkBoxPrettyPrint_Text;
			//
			// checkBoxIncludeEnvelop
			//
			this.checkBoxIncludeEnvelop.Text = Localizable.Controls.EdiBuilderOptionsControl_checkBoxIncludeEnvelop_Text;

		}

		#endregion

	}
}
