/*
 * Collects an allows-null flag for a bulk modification. A check box is added to row 1 of the
 * inherited grid, GetBulkOperationContext copies its state into the base class's context, and
 * Reset unchecks it again.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI;

public class ModifyAllowsNullControlWpf : BaseModificationControlWPF
{
    private CheckBox _checkBox;

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Strings.ModifyAllowsNull;

        _checkBox = new CheckBox { Content = Strings.AllowsNull, Style = (Style)FindResource("CheckBoxStyle") };
        Grid.SetRow(_checkBox, 1);
        Grid.Children.Add(_checkBox);
        ShowRadioButtons = false;
    }

    public override BulkOperationContext GetBulkOperationContext()
    {
        var context = base.GetBulkOperationContext();
        // An indeterminate (null) check state counts as false.
        context.AllowsNull = _checkBox.IsChecked ?? false;
        return context;
    }

    public override void Reset()
    {
        base.Reset();
        _checkBox.IsChecked = false;
    }
}
