/*
 * Lets the user choose a slowly changing dimension field type for a bulk modification. The combo
 * box lists the ScdFieldType enum, filtered to the values that GetAllScdFieldTypes returns. The
 * chosen value is written into the context built by the base class, and Reset selects the first
 * entry again.
 */
using System.Linq;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public class ModifyScdTypeControlWpf : BaseModificationControlWPF
{
    private Label _label;
    private EnumComboBoxWPF _typeComboBox;

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Strings.ModifyScdType;
        
        _label = new Label { Content = Strings.SelectSCDType, Style = (System.Windows.Style)FindResource("LabelStyle") };
        _typeComboBox = new EnumComboBoxWPF { Style = (System.Windows.Style)FindResource("ComboBoxStyle"), EnumType = typeof(ScdFieldType) };
        // The extension is called on ScdFieldType.Default, and the list it returns limits which
        // enum values the combo box offers.
        _typeComboBox.EnumFilter = ScdFieldType.Default.GetAllScdFieldTypes().Cast<object>().ToList();

        var stackPanel = new StackPanel {Orientation = System.Windows.Controls.Orientation.Horizontal};
        stackPanel.Children.Add(_label);
        stackPanel.Children.Add(_typeComboBox);
        Grid.SetRow(stackPanel, 1);
        Grid.Children.Add(stackPanel);
        ShowRadioButtons = false;
    }

    public override void Reset()
    {
        base.Reset();
        // Index 0 refers to the first value that remains after the filter is applied.
        _typeComboBox.SelectedIndex = 0;
    }

    public override BulkOperationContext GetBulkOperationContext()
    {
        var context = base.GetBulkOperationContext();
        context.ScdType = (ScdFieldType)_typeComboBox.CurrentEnumValue;
        return context;
    }
}
