/*
 * Chooses the value editor template for each property-grid row from the parameter's value type,
 * looking templates up by resource key from the grid element passed in. Items that are not
 * parameter models, and value types not listed, fall back to the base selector. Several value
 * types share one template, and the two combo-box templates have separate keys on Mac.
 */
namespace Selmerel.TransferControls;

using Selmerel.Transfer;
using Selmerel.Core;
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Grids;

/// <summary>
/// Provides a way to select what templates, based on the property to show, in a <see cref="PropertyGrid"/> control.
/// </summary>
internal class ParameterValueTemplateSelector : PropertyGridValueTemplateSelector
{
	public ParameterValueTemplateSelector(FrameworkElement grid)
	{
		PropertyGrid = grid;
	}

	/// <summary>
	/// The element whose resource scope is searched; lookups start here and continue up through its
	/// ancestors to the application resources.
	/// </summary>
	private FrameworkElement PropertyGrid { get; set; }
	public bool IsMac => JaldaLinContext.IsMac;

	/// <summary>
	/// Selects the template to use based on the type of property.
	/// </summary>
	/// <param name="item">The current item.</param>
	/// <param name="container">The container of the current element.</param>
	/// <returns>The selected template based on the type of property.</returns>
	public override DataTemplate SelectTemplate(object item, DependencyObject container)
	{
		if (item is not ParameterInfoDataModel parameter)
		{
			return base.SelectTemplate(item, container);
		}

		DataTemplate retVal;
		switch (parameter.Info.ValueType)
		{
			case ParameterValueType.Path:
			case ParameterValueType.FilePath:
				// A missing key yields null here rather than an exception, so the row gets no
				// template from this selector.
				retVal = FindResource(PropertyGrid, "PropertyGridFilePathTemplate") as DataTemplate;
				break;
			case ParameterValueType.Bool:
			case ParameterValueType.DataFormat:
			case ParameterValueType.IntegerList:
			case ParameterValueType.DatabaseProviderListV2:
			case ParameterValueType.DatabaseServiceListV2:
			case ParameterValueType.ModelEnumeration:
			case ParameterValueType.FixedLengthNewLineList:
				// All of these types are edited as a fixed-choice combo box; only the resource key
				// changes with the platform.
				retVal = FindResource(PropertyGrid, IsMac ? "PropertyGridComboBoxMac" : "PropertyGridComboBox") as DataTemplate;
				break;
			case ParameterValueType.PopUpList:
				retVal = FindResource(PropertyGrid, "PropertyGridPopUpList") as DataTemplate;
				break;
			case ParameterValueType.Password:
			case ParameterValueType.EncryptedString:
				retVal = FindResource(PropertyGrid, "PropertyGridPasswordBox") as DataTemplate;
				break;
			case ParameterValueType.Directory:
				retVal = FindResource(PropertyGrid, "PropertyGridDirectoryPathTemplate") as DataTemplate;
				break;
			case ParameterValueType.StringList:
				// String lists get the editable combo box so values outside the list can be typed.
				retVal = FindResource(PropertyGrid,  IsMac ? "PropertyGridEditableComboBoxMac" : "PropertyGridEditableComboBox") as DataTemplate;
				break;
			case ParameterValueType.DelimiterFieldValue:
				retVal = FindResource(PropertyGrid, "PropertyGridComboBoxFieldDelimiter") as DataTemplate;
				break;
			case ParameterValueType.RecordDelimiterValue:
				retVal = FindResource(PropertyGrid, "PropertyGridComboBoxRecordDelimiter") as DataTemplate;
				break;
			case ParameterValueType.TextQualifierValue:
				retVal = FindResource(PropertyGrid, "PropertyGridComboBoxQuoteChar") as DataTemplate;
				break;
			case ParameterValueType.DateTime:
				retVal = FindResource(PropertyGrid, "PropertyGridDateTimeEditBox") as DataTemplate;
				break;
			default:
				// Value types not listed, such as plain text or numbers, use whatever the base
				// grid selector provides.
				retVal = base.SelectTemplate(item, container);
				break;
		}

		return retVal;
	}

	private static object FindResource(FrameworkElement element, string resourceKey)
	{
		// TryFindResource returns null instead of throwing when the key is not found.
		return element.TryFindResource(resourceKey);
	}
}
