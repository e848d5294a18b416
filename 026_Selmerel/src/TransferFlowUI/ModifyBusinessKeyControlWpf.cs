/*
 * Collects a business-key flag for a bulk modification. A check box starts unchecked in row 1 of
 * the inherited grid, and its state is copied onto the base class's context. Reset returns it to
 * unchecked.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI;

public class ModifyBusinessKeyControlWpf : BaseModificationControlWPF
{
    private CheckBox _checkBox;

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Strings.MarkBusinessKey;

        _checkBox = new CheckBox
        {
            Content = Strings.MarkBusinessKey,
            Style = (Style)FindResource("CheckBoxStyle"),
            IsChecked = false
        };
        Grid.SetRow(_checkBox, 1);
        Grid.Children.Add(_checkBox);
        ShowRadioButtons = false;
    }

    public override BulkOperationContext GetBulkOperationContext()
    {
        var context = base.GetBulkOperationContext();
        // Only an explicit true marks the columns as business keys; false or indeterminate gives
        // false.
        context.IsBusinessKey = _checkBox.IsChecked ?? false;
        return context;
    }

    public override void Reset()
    {
        base.Reset();
        _checkBox.IsChecked = false;
    }
}
