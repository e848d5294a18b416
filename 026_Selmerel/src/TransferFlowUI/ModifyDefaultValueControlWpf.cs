/*
 * Collects a default value for a bulk modification. A label and a text box are placed side by side
 * in row 1 of the inherited grid. The raw text goes into the base class's context, and Reset
 * empties the box.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI;

public class ModifyDefaultValueControlWpf : BaseModificationControlWPF
{
    private Label _label;
    private TextBox _textBox;

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Strings.ModifyDefaultValue;
        _label = new Label
        {
            Content = Strings.DefaultValue,
            Style = (Style)FindResource("LabelStyle"),
            Margin = new Thickness(5, 0, 0, 0)
        };
        _textBox = new TextBox { Style = (Style)FindResource("BaseTextBoxStyle"), Margin = new Thickness(10, 0, 0, 0) };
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
        // The text is passed on unparsed. An empty box gives an empty string, which matches what
        // Reset restores.
        context.DefaultValue = _textBox.Text;
        return context;
    }
}
