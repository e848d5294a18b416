/*
 * Collects a primary-key flag for a bulk modification. A check box is placed in row 1 of the
 * inherited grid, its state is copied into the base class's context, and Reset unchecks it.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI;

public class ModifyPrimaryKeyControlWpf : BaseModificationControlWPF
{
    private CheckBox _checkBox;

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Strings.MarkPrimaryKey;

        _checkBox = new CheckBox { Content = Strings.MarkPrimaryKey, Style = (Style)FindResource("CheckBoxStyle") };
        Grid.SetRow(_checkBox, 1);
        Grid.Children.Add(_checkBox);
        ShowRadioButtons = false;
    }

    public override BulkOperationContext GetBulkOperationContext()
    {
        var context = base.GetBulkOperationContext();
        // Only an explicit true marks primary keys; indeterminate counts as false.
        context.IsPrimaryKey = _checkBox.IsChecked ?? false;
        return context;
    }

    public override void Reset()
    {
        base.Reset();
        _checkBox.IsChecked = false;
    }
}
