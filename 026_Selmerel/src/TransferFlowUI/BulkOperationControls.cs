/*
 * Builds two WPF editors. Each places a label and a text box in row 1 of the base control's grid
 * and copies the typed text into a BulkOperationContext. One editor writes either Prefix or
 * Suffix, depending on a constructor flag. The other writes CharToRemove, which
 * ReplaceOperationStrategy strips from names. Both start from the base class's context, turn on
 * its radio buttons and clear their box on Reset. The box exists only after InitializeCustomLayout
 * has run, so Reset and GetBulkOperationContext depend on that call coming first.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI;

#region Shared

public class ModifyPrefixSuffixControlWpf : BaseModificationControlWPF
{
    /// <summary>
    /// Fixed at construction; it picks the heading text and decides whether the box's text goes
    /// into Prefix or Suffix. The default false gives a suffix editor.
    /// </summary>
    private readonly bool _isPrefix;
    private TextBox _textBox;

    public ModifyPrefixSuffixControlWpf(bool isPrefix = false)
    {
        _isPrefix = isPrefix;
    }

    protected override void InitializeCustomLayout()
    {
        // HeadingText is passed as the single argument to the localized format string.
        HeadingTextBlock.Text = string.Format(Localizable.Strings.ModifyP0, HeadingText);

        var stackPanel = new StackPanel()
        {
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Left
        };

        var label = new Label
        {
            Content = HeadingText,
            Style = (Style)FindResource("LabelStyle"),
            Margin = new Thickness(5, 0, 0, 0)
        };

        _textBox = new TextBox()
        {
            Style = (Style)FindResource("BaseTextBoxStyle"),
            Margin = new Thickness(10, 0, 0, 0)
        };

        stackPanel.Children.Add(label);
        stackPanel.Children.Add(_textBox);
        Grid.SetRow(stackPanel, 1);
        Grid.Children.Add(stackPanel);

        ShowRadioButtons = true;
    }

    private string HeadingText => _isPrefix ? Localizable.Strings.PrefixHeading : Localizable.Strings.Suffix;

    public override void Reset()
    {
        base.Reset();
        _textBox.Text = string.Empty;
    }

    /// <summary>
    /// The base context is filled first, and only one of Prefix or Suffix is set here. After Reset
    /// the box yields an empty string, not null.
    /// </summary>
    public override BulkOperationContext GetBulkOperationContext()
    {
        var bulkOperationContext = base.GetBulkOperationContext();

        if (_isPrefix)
        {
            bulkOperationContext.Prefix = _textBox.Text;
        }
        else
        {
            bulkOperationContext.Suffix = _textBox.Text;
        }

        return bulkOperationContext;
    }
}

public class RemoveSubstringControlWpf : BaseModificationControlWPF
{
    private TextBox textBox;

    protected override void InitializeCustomLayout()
    {
        HeadingTextBlock.Text = Localizable.Strings.RemoveSubstring;

        var stackPanel = new StackPanel()
        {
            Orientation = Orientation.Horizontal
        };

        var label = new Label
        {
            Content = Localizable.Strings.RemoveSubstring,
            Style = (Style)FindResource("LabelStyle"),
            Margin = new Thickness(5, 0, 0, 0)
        };

        textBox = new TextBox()
        {
            Style = (Style)FindResource("BaseTextBoxStyle"),
            Margin = new Thickness(10, 0, 0, 0)
        };

        stackPanel.Children.Add(label);
        stackPanel.Children.Add(textBox);
        Grid.SetRow(stackPanel, 1);
        Grid.Children.Add(stackPanel);

        ShowRadioButtons = true;
    }

    public override void Reset()
    {
        base.Reset();
        textBox.Text = string.Empty;
    }

    public override BulkOperationContext GetBulkOperationContext()
    {
        var bulkOperationContext = base.GetBulkOperationContext();
        // Whatever text is in the box becomes CharToRemove, including an empty string.
        bulkOperationContext.CharToRemove = textBox.Text;
        return bulkOperationContext;
    }
}
#endregion
