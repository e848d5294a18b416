/*
 * A layout editor that shows the data-type column as a combo box of the item's SupportedDataTypes
 * when ItemData implements ISupportsFieldEditor, and otherwise keeps the base column.
 */
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls.DataTransfer.Wizards;
public class AutoCreateReportModelWizardLayoutEditorControl : LayoutEditorControlWPF
{
	protected override DataGridColumn BuildDataTypeColumn(FieldPropertyInfo info)
	{
		if (ItemData is not ISupportsFieldEditor supportedTypes)
		{
			return base.BuildDataTypeColumn(info);
		}

		return dataGridView.AddComboBoxColumn(new ColumnHeaderWithTag(info.Header, info), supportedTypes.SupportedDataTypes, info.FieldMemberName);
	}
}
