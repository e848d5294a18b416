/*
 * Dialog that edits a text report's font name, font size and style while showing a preview.
 * Assigning Colors stores an XML-serialization clone and loads it into the controls through
 * RefreshView. The change handlers then write each user edit back into that clone and rebuild the
 * preview font. The _Refresh flag is raised while RefreshView sets the controls, so the handlers
 * skip the events those programmatic changes raise.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using QuaneniaSoftware.SyntaxEditor;

namespace Selmerel.TransferFlowUI
{
    public class FormTextReportEditorSkin : OKCancelDialogForm
    {
		FlowColorsTextReport _Colors;
		bool _Refresh;

		private IContainer components;
		private FontDropDownList editorFont;
		private TextStylePreview textPreview;
		private Label label1;
		private Label label2;
		private SelmerelNumericUpDown numericUpDownSize;
		private Label label3;
		private EnumComboBox enumComboBoxStyle;

		public FlowColorsTextReport Colors
		{
			get { return _Colors; }

			set
			{
				// The dialog edits this copy, so the object passed in stays unchanged; read Colors
				// back to get the edited values.
				_Colors = XmlConverter.CloneWithXmlSerialization(value);
				RefreshView();
			}
		}

		public FormTextReportEditorSkin()
        {
            InitializeComponent();
			
			//wire events
			this.editorFont.SelectedValueChanged += EditorFont_SelectedValueChanged;
			this.numericUpDownSize.ValueChanged += NumericUpDownSize_ValueChanged;
			// EnumType is set before the handler is attached, so any selection change it causes
			// never reaches Colors, which is still unset at this point.
			this.enumComboBoxStyle.EnumType =typeof(FlowColorsTextReportStyle);
			this.enumComboBoxStyle.SelectedIndexChanged += EnumComboBoxStyle_SelectedIndexChanged;
        }

        private void EnumComboBoxStyle_SelectedIndexChanged(object sender,EventArgs e)
        {
	        if (_Refresh)
	        {
		        return;
	        }
	        
	        Colors.Style = (FlowColorsTextReportStyle)this.enumComboBoxStyle.CurrentEnumValue;
        }

        private void NumericUpDownSize_ValueChanged(object sender, EventArgs e)
        {
			if (_Refresh)
			{
				return;
			}

			// Convert.ToInt64 rounds the decimal to the nearest whole number with ties going to
			// even, so 10.5 becomes 10 and 11.5 becomes 12.
			_Colors.FontSize = Convert.ToInt64(this.numericUpDownSize.Value);
			this.textPreview.Font = new System.Drawing.Font(_Colors.FontName, _Colors.FontSize);
		}

		private void EditorFont_SelectedValueChanged(object sender, EventArgs e)
        {
			if (_Refresh)
			{
				return;
			}

			this._Colors.FontName = this.editorFont.Text;
			this.textPreview.Font = new System.Drawing.Font(_Colors.FontName, _Colors.FontSize);
		}

		public void RefreshView()
        {
			_Refresh = true;

			this.editorFont.Text = _Colors.FontName;
			this.numericUpDownSize.Value = Convert.ToDecimal(_Colors.FontSize);
			this.textPreview.Font = new System.Drawing.Font(this.editorFont.Text, 12);
			this.enumComboBoxStyle.CurrentEnumValue = this.Colors.Style;
			
			_Refresh = false;
        }

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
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
			this.textPreview = new TextStylePreview();
			this.editorFont = new FontDropDownList();
			this.label1 = new Label();
			this.label2 = new Label();
			this.numericUpDownSize = new SelmerelNumericUpDown();
			this.enumComboBoxStyle = new EnumComboBox();
			this.label3 = new Label();
			this.panelBody.SuspendLayout();
			((ISupportInitialize)this.numericUpDownSize).BeginInit();
			this.SuspendLayout();
			// 
			// panelBody
			// 
			this.panelBody.Controls.Add(this.label3);
			this.panelBody.Controls.Add(this.enumComboBoxStyle);
			this.panelBody.Controls.Add(this.numericUpDownSize);
			this.panelBody.Controls.Add(this.label2);
			this.panelBody.Controls.Add(this.label1);
			this.panelBody.Controls.Add(this.editorFont);
			this.panelBody.Controls.Add(this.textPreview);
			this.panelBody.Margin = new Padding(5, 5, 5, 5);
			this.panelBody.Size = new Size(461, 234);
			// 
			// textPreview
			// 
			this.textPreview.Location = new Point(39, 48);
			this.textPreview.Margin = new Padding(4, 4, 4, 4);
			this.textPreview.Name = "textPreview";
			this.textPreview.Size = new Size(379, 54);
			this.textPreview.TabIndex = 2;
			// 
			// editorFont
			// 
			this.editorFont.BackColor = SystemColors.Window;
			this.editorFont.ExcludeVariableWidthFonts = true;
			this.editorFont.Location = new Point(101, 13);
			this.editorFont.Margin = new Padding(4, 4, 4, 4);
			this.editorFont.Name = "editorFont";
			this.editorFont.Size = new Size(181, 23);
			this.editorFont.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			this.label1.AutoSize = true;
			this.label1.BackColor = SystemColors.Window;
			this.label1.Location = new Point(35, 16);
			this.label1.Margin = new Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(40, 17);
			this.label1.TabIndex = 1;
			this.label1.Text = Localizable.Controls.ReportOptionsEditor_labelFont_Text;
			// 
			// label2
			// 
			this.label2.AutoEllipsis = true;
			this.label2.AutoSize = true;
			this.label2.BackColor = SystemColors.Window;
			this.label2.Location = new Point(295, 16);
			this.label2.Margin = new Padding(4, 0, 4, 0);
			this.label2.Name = "label2";
			this.label2.Size = new Size(39, 17);
			this.label2.TabIndex = 3;
			this.label2.Text = Localizable.Controls.ReportOptionEditor_labelSize_Text;
			// 
			// numericUpDownSize
			// 
			this.numericUpDownSize.BackColor = SystemColors.Window;
			this.numericUpDownSize.Location = new Point(351, 14);
			this.numericUpDownSize.Margin = new Padding(4, 4, 4, 4);
			this.numericUpDownSize.Name = "numericUpDownSize";
			this.numericUpDownSize.Size = new Size(67, 22);
			this.numericUpDownSize.TabIndex = 4;
			// 
			// enumComboBoxStyle
			// 
			this.enumComboBoxStyle.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			this.enumComboBoxStyle.AutoCompleteSource = AutoCompleteSource.ListItems;
			this.enumComboBoxStyle.BackColor = SystemColors.Window;
			this.enumComboBoxStyle.DropDownStyle = ComboBoxStyle.DropDownList;
			this.enumComboBoxStyle.FormattingEnabled = true;
			this.enumComboBoxStyle.Location = new Point(101, 127);
			this.enumComboBoxStyle.Margin = new Padding(4, 4, 4, 4);
			this.enumComboBoxStyle.Name = "enumComboBoxStyle";
			this.enumComboBoxStyle.Size = new Size(181, 24);
			this.enumComboBoxStyle.TabIndex = 5;
			// 
			// label3
			// 
			this.label3.AutoEllipsis = true;
			this.label3.AutoSize = true;
			this.label3.BackColor = SystemColors.Window;
			this.label3.Location = new Point(35, 130);
			this.label3.Margin = new Padding(4, 0, 4, 0);
			this.label3.Name = "label3";
			this.label3.Size = new Size(43, 17);
			this.label3.TabIndex = 6;
			this.label3.Text = Localizable.Controls.ReportOptionEditor_labelStyle_Text;
			// 
			// FormTextReportEditorSkin
			// 
			this.AutoScaleDimensions = new SizeF(8F, 16F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(461, 262);
			this.helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
			this.Margin = new Padding(7, 6, 7, 6);
			this.Name = "FormTextReportEditorSkin";
			this.ShowCancel = true;
			this.helpProvider.SetShowHelp(this, true);
			this.Text = "EditorDisplayProperties";
			this.panelBody.ResumeLayout(false);
			this.panelBody.PerformLayout();
			((ISupportInitialize)this.numericUpDownSize).EndInit();
			this.ResumeLayout(false);
		}
	}
}
