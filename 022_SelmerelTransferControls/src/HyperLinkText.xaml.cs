using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Selmerel.TransferControls;

/// <summary>
/// Interaction logic for HyperLinkText.xaml
/// </summary>
public partial class HyperLinkText : UserControl
{
    public HyperLinkText()
    {
        InitializeComponent();
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    /// <summary>
    /// Inherits lets the value flow down from ancestor elements; the default is an empty string.
    /// </summary>
    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register("Text", typeof(string), typeof(HyperLinkText), new FrameworkPropertyMetadata(string.Empty,
                                        FrameworkPropertyMetadataOptions.Inherits, LinkTextChanged ));

    /// <summary>
    /// Runs on every Text change and rebuilds the inlines from scratch; a null new value is
    /// treated as empty text.
    /// </summary>
    private static void LinkTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var hyperLinkText = (d as HyperLinkText);
        hyperLinkText?.InitializeLinkText(e.NewValue?.ToString() ?? string.Empty);
    }

    private void InitializeLinkText(string linkText)
    {
        textBlock.Inlines.Clear();
        textBlock.TextWrapping = TextWrapping.Wrap;
        // Wrapped text taller than 16 device-independent units is cut off.
        textBlock.MaxHeight = 16;

        // Set the text with highlighted links
        SetTextWithHighlightedLinks(linkText);
    }

    public void SetTextWithHighlightedLinks(string text)
    {
        while (text.IndexOf("file://") != -1)
        {
            var index = text.IndexOf("file://");

            if (index > 0)
            {
                var run = new Run(text[..index]);
                textBlock.Inlines.Add(run);
            }

            var endIndex = text.IndexOf(' ', index);

            if (endIndex == -1)
            {
                endIndex = text.Length;
            }

            var url = text[index..endIndex];
            // Any token that contains this marker shows the fixed caption instead of the raw link.
            if (url.IndexOf("file://View_verification_logs") != -1)
            {
                url = "View verification logs";
            }

            var file = new Hyperlink(new Run(url));
            textBlock.Inlines.Add(file);
            text     = text[endIndex..];
        }

        if (text.Length > 0)
        {
            var run = new Run(text);
            textBlock.Inlines.Add(run);
        }
    }
}
