/*
 * Collects a schema name for a bulk modification. A label and a text box sit in a horizontal panel
 * in row 1 of the inherited grid. The text is copied unchanged into the base class's context, and
 * Reset clears it.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI;

public class ModifyEntitySchemaControlWpf: BaseModificationControlWPF
{
    private TextBox _textBox;

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Strings.ModifyEntitySchema;
        var stackPanel = new StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
        var label = new Label { Content = Strings.Schema, Style = (System.Windows.Style)FindResource("LabelStyle"), Margin = new Thickness(5, 0, 0, 0) };
        _textBox = new TextBox { Style = (System.Windows.Style)FindResource("BaseTextBoxStyle"), Margin = new Thickness(10, 0, 0, 0) };
        stackPanel.Children.Add(label);
        stackPanel.Children.Add(_textBox);
        Grid.SetRow(stackPanel, 1);
        Grid.Children.Add(stackPanel);
        ShowRadioButtons = false;
    }

    public override BulkOperationContext GetBulkOperationContext()
    {
        var context = base.GetBulkOperationContext();
        // No trimming or validation is done here, so " dbo " is passed on with its spaces.
        context.Schema = _textBox.Text;
        return context;
    }

    public override void Reset()
    {
        base.Reset();
        _textBox.Text = string.Empty;
    }
}
