/*
 * A WinForms editor panel for a REST dataflow item. It shows a description box and a
 * request-format combo box. RefreshView copies the item's values into the controls. The two change
 * handlers write user edits back through the Action property. The _ModifiedByRefresh flag stops
 * the handlers from firing back while RefreshView is loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolTip;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Metadata;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
	public class RestEndPointEditor : BaseDataFlowItemEditorControl
	{
		private Label labelformattype;

		private GroupBox groupBoxFormat;

        private GroupBox groupBox1;
        private TextBox textBoxDescription;
        private Label labelDescription;
        private EnumComboBox enumComboBoxFormatType;

        /// <summary>
        /// Both properties cast the same Action with as, which yields null when Action is not of
        /// that type. The description handler reads this one, the format handler reads
        /// CurrentInstance, and RefreshView reads both.
        /// </summary>
        DataflowItemDataRestRequest RestInputCurrentInstance => Action as DataflowItemDataRestRequest;

		DataflowItemDataRestOpenApi CurrentInstance =>
			Action as DataflowItemDataRestOpenApi;

		public RestEndPointEditor()
		{
			InitializeComponent();
			this.enumComboBoxFormatType.SelectedIndexChanged += new System.EventHandler(this.EnumComboBoxFormatType_SelectedIndexChanged);
			// The format group, its label and its combo box start hidden. RefreshView still loads
			// the combo box from the item.
			this.groupBoxFormat.Visible = false;
			this.labelformattype.Visible = false;
			this.enumComboBoxFormatType.Visible = false;

            textBoxDescription.TextChanged += TextBoxDescription_TextChanged;
        }

        private void TextBoxDescription_TextChanged(object sender, EventArgs e)
        {
            // Assigning Text inside RefreshView raises this event, so the flag keeps the loaded
            // value from being written straight back.
            if (_ModifiedByRefresh)
                return;

            RestInputCurrentInstance.Description= textBoxDescription.Text;
            
        }

        #region Event Handlers

        private void EnumComboBoxFormatType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ModifiedByRefresh) return;
			// Same guard as the description handler; otherwise a user selection sets RequestFormat
			// from the combo box's current enum value.
			CurrentInstance.RequestFormat = (RestFormatType)enumComboBoxFormatType.CurrentEnumValue; 
		}

		#endregion Event Handlers

		#region Import

		public void SetDesignerContext(DesignerContext designerContext)
		{
			DesignerContext = designerContext;
		}

		#endregion Import

		#region Refresh View

		protected override  void RefreshView()
		{

			// The flag is set before any control is assigned and cleared only at the end, so every
			// change event raised in between returns early.
			_ModifiedByRefresh = true;

			enumComboBoxFormatType.EnumType = typeof(RestFormatType);

			// Collects every RestFormatType value except None, and that list becomes the
			// combo box's filter.
			List<object> itemsToRemove = new List<object>();
			foreach (var item in Selmerel.Core.EnumProcessor.GetAllValues(typeof(RestFormatType)))
			{
				if ((RestFormatType)item == RestFormatType.None) 
					continue;
				itemsToRemove.Add(item);
			}

			enumComboBoxFormatType.EnumFilter =itemsToRemove;
			enumComboBoxFormatType.CurrentEnumValue = CurrentInstance.RequestFormat;

            textBoxDescription.Text = RestInputCurrentInstance.Description;
            // From here on, edits count as user changes and are written to the item.
            _ModifiedByRefresh = false;
		}
		#endregion Refresh View

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelformattype = new System.Windows.Forms.Label();
			this.enumComboBoxFormatType = new Selmerel.WindowsControls.EnumComboBox();
			this.groupBoxFormat = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.textBoxDescription = new System.Windows.Forms.TextBox();
			this.labelDescription = new System.Windows.Forms.Label();
			this.groupBoxFormat.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelformattype
			// 
			this.labelformattype.AutoSize = true;
			this.labelformattype.Location = new System.Drawing.Point(14, 33);
			this.labelformattype.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelformattype.Name = "labelformattype";
			this.labelformattype.Size = new System.Drawing.Size(85, 13);
			this.labelformattype.TabIndex = 0;
			this.labelformattype.Text = "Request Format:";
			// 
			// enumComboBoxFormatType
			// 
			this.enumComboBoxFormatType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.enumComboBoxFormatType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.enumComboBoxFormatType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.enumComboBoxFormatType.FormattingEnabled = true;
			this.enumComboBoxFormatType.Location = new System.Drawing.Point(103, 31);
			this.enumComboBoxFormatType.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.enumComboBoxFormatType.Name = "enumComboBoxFormatType";
			this.enumComboBoxFormatType.Size = new System.Drawing.Size(364, 21);
			this.enumComboBoxFormatType.TabIndex = 1;
			// 
			// groupBoxFormat
			// 
			this.groupBoxFormat.Controls.Add(this.labelformattype);
			this.groupBoxFormat.Controls.Add(this.enumComboBoxFormatType);
			this.groupBoxFormat.Location = new System.Drawing.Point(2, 120);
			this.groupBoxFormat.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBoxFormat.Name = "groupBoxFormat";
			this.groupBoxFormat.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBoxFormat.Size = new System.Drawing.Size(571, 68);
			this.groupBoxFormat.TabIndex = 2;
			this.groupBoxFormat.TabStop = false;
			this.groupBoxFormat.Text = "Input Format";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.textBoxDescription);
			this.groupBox1.Controls.Add(this.labelDescription);
			this.groupBox1.Location = new System.Drawing.Point(2, 14);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBox1.Size = new System.Drawing.Size(571, 102);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			// 
			// textBoxDescription
			// 
			this.textBoxDescription.Location = new System.Drawing.Point(103, 17);
			this.textBoxDescription.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.textBoxDescription.Multiline = true;
			this.textBoxDescription.Name = "textBoxDescription";
			this.textBoxDescription.Size = new System.Drawing.Size(364, 70);
			this.textBoxDescription.TabIndex = 1;
			// 
			// labelDescription
			// 
			this.labelDescription.AutoSize = true;
			this.labelDescription.Location = new System.Drawing.Point(14, 20);
			this.labelDescription.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelDescription.Name = "labelDescription";
			this.labelDescription.Size = new System.Drawing.Size(63, 13);
			this.labelDescription.TabIndex = 0;
			this.labelDescription.Text = "Description:";
			// 
			// RestEndPointEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBoxFormat);
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "RestEndPointEditor";
			this.Size = new System.Drawing.Size(575, 280);
			this.groupBoxFormat.ResumeLayout(false);
			this.groupBoxFormat.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion Component Designer generated code
	}
}
