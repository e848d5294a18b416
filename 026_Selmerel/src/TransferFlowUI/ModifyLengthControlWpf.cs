/*
 * Collects a column length for a bulk modification. A label and a text box are placed in row 1 of
 * the inherited grid. The text is parsed as an integer when the context is built, and Reset clears
 * the box.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI;

public class ModifyLengthControlWpf : BaseModificationControlWPF
{
    private Label _label;
    private TextBox _textBox;

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Strings.ModifyLength;
        _label = new Label { Content = Strings.Length, Style = (Style)FindResource("LabelStyle") };
        _textBox = new TextBox { Style = (Style)FindResource("BaseTextBoxStyle") };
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
        // Text that is not a whole number, such as empty, "12.5" or "abc", gives 0. The text "40"
        // gives 40.
        context.Length = int.TryParse(_textBox.Text, out int length) ? length : 0;
        return context;
    }
}
