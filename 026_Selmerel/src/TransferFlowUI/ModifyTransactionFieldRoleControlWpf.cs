using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System.Windows.Controls;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// Panel that sets the transaction field role of all chosen fields.
/// </summary>
public class ModifyTransactionFieldRoleControlWpf : BaseModificationControlWPF
{
    private CheckBox _checkBox;

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Strings.ModifyTransactionFieldRole;

        _checkBox = new CheckBox { Content = Strings.MarkTransactionFieldAsKey, Style = (System.Windows.Style)FindResource("CheckBoxStyle") };
        Grid.SetRow(_checkBox, 1);
        Grid.Children.Add(_checkBox);
        ShowRadioButtons = false;
    }

    public override BulkOperationContext GetBulkOperationContext()
    {
        var context = base.GetBulkOperationContext();
        // The role is Key when the check box is checked, and None otherwise.
        context.FactFieldRole = _checkBox.IsChecked == true ? FactFieldType.Key : FactFieldType.None;
        return context;
    }
    
    public override void Reset()
    {
        base.Reset();
        // Clears the check box, so the role is no longer sent as Key.
        _checkBox.IsChecked = false;
    }
}
