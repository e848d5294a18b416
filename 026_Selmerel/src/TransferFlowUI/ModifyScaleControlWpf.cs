/*
 * Collects a scale for a bulk modification. A label and a text box are placed in row 1 of the
 * inherited grid. The text is parsed as an integer into the context's DecimalLength field, and
 * Reset empties the box.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI;

public class ModifyScaleControlWpf : BaseModificationControlWPF
{
    private Label _label;
    private TextBox _textBox;

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Strings.ModifyScale;
        _label = new Label { Content = Strings.Scale, Style = (Style)FindResource("LabelStyle") };
        _textBox = new TextBox { Style = (Style)FindResource("BaseTextBoxStyle")};
        var stackPanel = new StackPanel {Orientation = System.Windows.Controls.Orientation.Horizontal};
        stackPanel.Children.Add(_label);
        stackPanel.Children.Add(_textBox);
        Grid.SetRow(stackPanel, 1);
        Grid.Children.Add(stackPanel);
        ShowRadioButtons = false;
    }

    public override void Reset()
    {
        base.Reset();
        _textBox.Text = string.Empty;
    }

    public override BulkOperationContext GetBulkOperationContext()
    {
        var context = base.GetBulkOperationContext();
        // The scale is stored as DecimalLength. Empty or non-numeric text gives 0, while "2" gives
        // 2.
        context.DecimalLength = int.TryParse(_textBox.Text, out int length) ? length : 0;
        return context;
    }
}
