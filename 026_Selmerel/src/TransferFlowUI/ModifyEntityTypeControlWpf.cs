/*
 * Lets the user pick an entity type for a bulk modification. The combo box shows the
 * DataModelEntityType enum, filtered to the core data-model entities. The chosen value is written
 * into the context built by the base class, and Reset moves the selection back to the first entry.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public class ModifyEntityTypeControlWpf: BaseModificationControlWPF
{
    private EnumComboBoxWPF _enumComboBox;

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Strings.ModifyEntityType;
        var stackPanel = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
        var label = new Label { Content = Strings.EntityType, Style = (Style)FindResource("LabelStyle"), Margin = new Thickness(5, 0, 0, 0) };
        // The extension method is called on the enum's default value. The list it returns becomes
        // the EnumFilter, so only those entity types appear in the combo box.
        var enumFilter = default(DataModelEntityType).GetCoreDataModelEntities().Cast<object>().ToList();
        _enumComboBox = new EnumComboBoxWPF { EnumType = typeof(DataModelEntityType), Style = (Style)FindResource("ComboBoxStyle"), Margin = new Thickness(10, 0, 0, 0), EnumFilter = enumFilter };
        stackPanel.Children.Add(label);
        stackPanel.Children.Add(_enumComboBox);
        Grid.SetRow(stackPanel, 1);
        Grid.Children.Add(stackPanel);
        ShowRadioButtons = false;
    }

    public override void Reset()
    {
        base.Reset();
        // Index 0 is the first entry that remains after the core-entity filter is applied.
        _enumComboBox.SelectedIndex = 0;
    }

    public override BulkOperationContext GetBulkOperationContext()
    {
        var context = base.GetBulkOperationContext();
        context.EntityType = (DataModelEntityType)_enumComboBox.CurrentEnumValue;
        return context;
    }
}
