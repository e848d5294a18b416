/*
 * Edits one calculated field's name, data type and formula, held in an AllRegionFieldProperties
 * object. Assigning TextReportLayoutFieldProperties loads its values into the controls. After
 * that, name and data type edits go straight back to the object as they happen, while the formula
 * is copied only when OK is pressed. The _ModifiedByRefresh flag stops the change handlers from
 * writing back while the controls are being loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Transfer;
using Selmerel.RulesEngine;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
	public partial class CalculatedFieldEditor : OKCancelDialogForm
	{
		/// <summary>
		/// True only while RefreshView fills the controls, so the change handlers ignore the events
		/// that loading raises.
		/// </summary>
		bool _ModifiedByRefresh = false;
		AllRegionFieldProperties _TextReportLayoutFieldProperties;
		
		public CalculatedFieldEditor()
		{
			InitializeComponent();
			// Overrides the designer's true, so the formula builder in this dialog does not show
			// runtime errors.
			userControlExpressionBuilder.ShowRuntimeError = false;
			Text = Localization.Localizable.Strings.CalculatedFieldProperties;
		}
		
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
		public AllRegionFieldProperties TextReportLayoutFieldProperties
		{
			get{return _TextReportLayoutFieldProperties;}
			set
			{
				_TextReportLayoutFieldProperties = value;
				RefreshView();
			}
		}

		public void SetInterpreter(NetInterpreter interpreter)
		{
			userControlExpressionBuilder.Interpreter = interpreter;
		}

		private void RefreshView()
		{
			_ModifiedByRefresh = true;
							
			textBoxFieldName.Text = TextReportLayoutFieldProperties.Name;
					
			// The combo's items are set up before CurrentEnumValue is assigned, so the stored data
			// type can be selected among them.
			FillDataTypeCombo();
			 
			enumComboBoxDataType.CurrentEnumValue = TextReportLayoutFieldProperties.DataType;
						
			userControlExpressionBuilder.Expression = TextReportLayoutFieldProperties.Expression;
			// Keeps the formula builder's expected result type in step with the field's data type;
			// the combo handler does the same on each user change.
			userControlExpressionBuilder.ReturnType = TextReportLayoutFieldProperties.DataType.GetSystemType();
			
			_ModifiedByRefresh = false;
		}

		private void FillDataTypeCombo()
		{
			var filterList = new List<object>();
			filterList.Add(DataType.Boolean);
			filterList.Add(DataType.Date);
			filterList.Add(DataType.String);
			filterList.Add(DataType.Real);
			filterList.Add(DataType.Integer);
			// Limits the combo to the five DataType values listed above.
			enumComboBoxDataType.EnumType = typeof(DataType);
			enumComboBoxDataType.EnumFilter = filterList;
		}
		
		private void textBoxFieldName_TextChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
				return;

			TextReportLayoutFieldProperties.Name = textBoxFieldName.Text;
		}
		
		private void enumComboBoxDataType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(_ModifiedByRefresh)
				return;
			
			TextReportLayoutFieldProperties.DataType = (DataType)enumComboBoxDataType.CurrentEnumValue;
			userControlExpressionBuilder.ReturnType = TextReportLayoutFieldProperties.DataType.GetSystemType();
		}

		protected override void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			// The formula is stored before validation, so it reaches the object even when OK is
			// rejected.
			TextReportLayoutFieldProperties.Expression = userControlExpressionBuilder.Expression;
			
			if(string.IsNullOrEmpty(TextReportLayoutFieldProperties.Expression))
			{
				InfoBox.ShowValidation(Localization.Localizable.Messages.PleaseAddAFormulaForThisField.Text);
				// Setting None keeps the dialog open. The formula is checked before the name, so
				// only the first failing check is reported.
				DialogResult = DialogResult.None;
				return;
			}

			if (string.IsNullOrEmpty(textBoxFieldName.Text))
			{
				InfoBox.ShowValidation(Localization.Localizable.Messages.PleaseGiveANameForThisField.Text);
				DialogResult = DialogResult.None;
				return;
			}
				
			base.bitmapButtonOK_Click(sender, e);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			navigationPanel.Text = Localization.Localizable.Controls.CalculatedFieldEditor_navigationPanel_Text;
			label14.Text = Localization.Localizable.Controls.CalculatedFieldEditor_label14_Text;
			labelName.Text = Localization.Localizable.Controls.CalculatedFieldEditor_labelName_Text;
		}
	}
}
