/*
 * Exposes the builder settings chosen in this control's checkboxes and combo boxes as read-only
 * properties that read the controls live on each access. A checkbox that is unchecked or
 * indeterminate (null) counts as false, and each combo box value is cast to its enum type.
 */
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public partial class DimensionModelBuilderConfigControlWpf : BaseUserControlWPF
{
    public bool NumericFactField => numericCheckbox.IsChecked ?? false;
    public bool SystemGeneratedKey => systemGeneratedCheckbox.IsChecked ?? false;
    public bool SurrogateKey => surrogateCheckBox.IsChecked ?? false;
    public RowIdentifier SelectedRowIdentifier => (RowIdentifier)rowIdentifierComboBox.CurrentEnumValue;
    public FactOperations SelectedFactOperations => (FactOperations)factOperationsComboBox.CurrentEnumValue;
    public DateTimeRelationships SelectedDateTimeRelationships => (DateTimeRelationships)dateTimeComboBox.CurrentEnumValue;

    public DimensionModelBuilderConfigControlWpf()
    {
        InitializeComponent();
    }
}
