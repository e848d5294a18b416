/*
 * Extends the message options page with a Show Error Collection check box bound to the parser item
 * in DataflowItemDataEdiParser, which must be set before RefreshView runs. The refresh copies the
 * flag into the box under _Refreshing. A user change writes the flag back and sets ValueChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Wizards
{
    public class EdiParserOptionsControl : EdiDocumentOptionsWithMessageControl
	{
		private CheckBox checkBoxShowErrorColl;

		/// <summary>
		/// Because ValueChanged is virtual, the base class's assignments also land in this
		/// override's backing value.
		/// </summary>
		public override bool ValueChanged { get; set; }

		public EdiParserOptionsControl()
		{
			InitializeComponent();
		}

		public DataflowItemDataParserBase DataflowItemDataEdiParser { get; set; }

		protected override void RefreshView()
		{
			base.RefreshView ();

			_Refreshing = true;
			checkBoxShowErrorColl.Checked = DataflowItemDataEdiParser.ShowErrorCollection;
			_Refreshing = false;
		}

		private void checkBoxShowErrorColl_CheckedChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;

			DataflowItemDataEdiParser.ShowErrorCollection = checkBoxShowErrorColl.Checked;
			ValueChanged = true;
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBoxShowErrorColl = new System.Windows.Forms.CheckBox();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxMessage
			// 
			this.comboBoxMessage.Margin = new System.Windows.Forms.Padding(2);
			// 
			// labelMessage
			// 
			this.labelMessage.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelMessage.Size = new System.Drawing.Size(119, 21);
			// 
			// panelBody
			// 
			this.panelBody.Location = new System.Drawing.Point(0, 172);
			this.panelBody.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.panelBody.Size = new System.Drawing.Size(662, 319);
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.checkBoxShowErrorColl);
			this.panelTop.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.panelTop.Size = new System.Drawing.Size(662, 172);
			this.panelTop.Controls.SetChildIndex(this.label2, 0);
			this.panelTop.Controls.SetChildIndex(this.filePathTextBoxAndButtonControl2, 0);
			this.panelTop.Controls.SetChildIndex(this.label1, 0);
			this.panelTop.Controls.SetChildIndex(this.labelMessage, 0);
			this.panelTop.Controls.SetChildIndex(this.comboBoxMessage, 0);
			this.panelTop.Controls.SetChildIndex(this.checkBoxShowErrorColl, 0);
			// 
			// label1
			// 
			this.label1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.label1.Size = new System.Drawing.Size(92, 14);
			// 
			// checkBoxShowErrorColl
			// 
			this.checkBoxShowErrorColl.AutoSize = true;
			this.checkBoxShowErrorColl.BackColor = System.Drawing.SystemColors.Window;
			this.checkBoxShowErrorColl.Location = new System.Drawing.Point(100, 143);
			this.checkBoxShowErrorColl.Name = "checkBoxShowErrorColl";
			this.checkBoxShowErrorColl.Size = new System.Drawing.Size(127, 17);
			this.checkBoxShowErrorColl.TabIndex = 19;
			this.checkBoxShowErrorColl.Text = "Show Error Collection";
			this.checkBoxShowErrorColl.UseVisualStyleBackColor = false;
			this.checkBoxShowErrorColl.CheckedChanged += new System.EventHandler(this.checkBoxShowErrorColl_CheckedChanged);
			// 
			// EdiParserOptionsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
			this.Name = "EdiParserOptionsControl";
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		#region Language Support

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			//
			// checkBoxShowErrorColl
			//
			this.checkBoxShowErrorColl.Text = Localizable.Controls.EdiParserOptionsControl_checkBoxShowErrorColl_Text;

		}

		#endregion		
	}
}
