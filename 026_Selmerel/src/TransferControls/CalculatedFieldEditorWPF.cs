using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Edits a calculated report field: its name, its data type and its formula. The formula is
	/// copied back to the field properties only on OK.
	/// </summary>
	public class CalculatedFieldEditorWPF : OKCancelDialogFormWPF
	{
		/// <summary>
		/// Calculated fields are limited to these five data types.
		/// </summary>
		static readonly DataType[] CalculatedFieldDataTypes = { DataType.Boolean, DataType.Date, DataType.String, DataType.Real, DataType.Integer };

		bool _ModifiedByRefresh;
		AllRegionFieldProperties _TextReportLayoutFieldProperties;
		readonly TextBox textBoxFieldName = new TextBox();
		readonly ComboBox comboBoxDataType = new ComboBox { ItemsSource = CalculatedFieldDataTypes };
		readonly UserControlExpressionBuilderWPF userControlExpressionBuilder = new UserControlExpressionBuilderWPF { ShowRuntimeError = false };

		public CalculatedFieldEditorWPF()
		{
			Title = Localization.Localizable.Strings.CalculatedFieldProperties;
			textBoxFieldName.TextChanged += TextBoxFieldName_TextChanged;
			comboBoxDataType.SelectionChanged += ComboBoxDataType_SelectionChanged;
		}

		public AllRegionFieldProperties TextReportLayoutFieldProperties
		{
			get { return _TextReportLayoutFieldProperties; }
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

		protected override void InitializeComponents()
		{
			base.InitializeComponents();

			var panelTop = new StackPanel();
			panelTop.Children.Add(new Label { Content = "Name:" });
			panelTop.Children.Add(textBoxFieldName);
			panelTop.Children.Add(new Label { Content = "Data Type:" });
			panelTop.Children.Add(comboBoxDataType);
			DockPanel.SetDock(panelTop, Dock.Top);
			panelBody.Children.Add(panelTop);
			panelBody.Children.Add(userControlExpressionBuilder);
		}

		private void RefreshView()
		{
			_ModifiedByRefresh = true;
			textBoxFieldName.Text = TextReportLayoutFieldProperties.Name;
			comboBoxDataType.SelectedItem = TextReportLayoutFieldProperties.DataType;
			userControlExpressionBuilder.Expression = TextReportLayoutFieldProperties.Expression;
			userControlExpressionBuilder.ReturnType = TextReportLayoutFieldProperties.DataType.GetSystemType();
			_ModifiedByRefresh = false;
		}

		private void TextBoxFieldName_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (_ModifiedByRefresh)
				return;

			TextReportLayoutFieldProperties.Name = textBoxFieldName.Text;
		}

		private void ComboBoxDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_ModifiedByRefresh || comboBoxDataType.SelectedItem == null)
				return;

			TextReportLayoutFieldProperties.DataType = (DataType)comboBoxDataType.SelectedItem;
			userControlExpressionBuilder.ReturnType = TextReportLayoutFieldProperties.DataType.GetSystemType();
		}

		protected override void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			TextReportLayoutFieldProperties.Expression = userControlExpressionBuilder.Expression;

			if (string.IsNullOrEmpty(TextReportLayoutFieldProperties.Expression))
			{
				InfoBoxWPF.ShowValidation(this, Localization.Localizable.Messages.PleaseAddAFormulaForThisField.Text);
				return;
			}

			if (string.IsNullOrEmpty(textBoxFieldName.Text))
			{
				InfoBoxWPF.ShowValidation(this, Localization.Localizable.Messages.PleaseGiveANameForThisField.Text);
				return;
			}

			base.bitmapButtonOK_Click(sender, e);
		}
	}
}
