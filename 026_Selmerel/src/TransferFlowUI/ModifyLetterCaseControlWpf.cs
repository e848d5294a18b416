/*
 * Lets the user pick a letter case for a bulk modification from the LetterCaseType enum. The
 * choice becomes a single upper-case flag on the context built by the base class. Reset moves the
 * selection back to the first entry.
 */
using System.Windows;
using System.Windows.Controls;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

public class ModifyLetterCaseControlWpf : BaseModificationControlWPF
{
    private EnumComboBoxWPF _enumComboBox;

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Strings.ModifyLetterCase;
        var stackPanel = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
        var label = new Label { Content = Strings.LetterCase, Style = (Style)FindResource("LabelStyle"), Margin = new Thickness(5, 0, 0, 0) };
        _enumComboBox = new EnumComboBoxWPF { Style = (Style)FindResource("ComboBoxStyle"), EnumType = typeof(LetterCaseType), Margin = new Thickness(10, 0, 0, 0) };
        stackPanel.Children.Add(label);
        stackPanel.Children.Add(_enumComboBox);
        Grid.SetRow(stackPanel, 1);
        Grid.Children.Add(stackPanel);
        // Unlike the other modification controls shown, this one keeps ShowRadioButtons set to
        // true.
        ShowRadioButtons = true;
    }

    public override void Reset()
    {
        base.Reset();
        _enumComboBox.SelectedIndex = 0;
    }

    public override BulkOperationContext GetBulkOperationContext()
    {
        var context = base.GetBulkOperationContext();
        // Only UpperCase maps to true. Every other LetterCaseType value becomes false, so the
        // context carries just this one flag.
        context.IsUpperCase = (LetterCaseType)_enumComboBox.CurrentEnumValue == LetterCaseType.UpperCase;
        return context;
    }
}
