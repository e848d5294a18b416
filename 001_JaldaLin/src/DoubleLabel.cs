/*
 * Shows a title and an optional detail on two lines of one label, with the detail in a smaller
 * font. Changing Title or Detail, or attaching the label to a parent, rebuilds FormattedText from
 * spans that copy the label's current text color and font attributes.
 */
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class DoubleLabel : Label
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(
        nameof(Title),
        typeof(string),
        typeof(DoubleLabel), propertyChanged: OnTextChanged);

    public static readonly BindableProperty DetailProperty = BindableProperty.Create(
        nameof(Detail),
        typeof(string),
        typeof(DoubleLabel), propertyChanged: OnTextChanged);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Detail
    {
        get => (string)GetValue(DetailProperty);
        set => SetValue(DetailProperty, value);
    }

    private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var doubleLabel = bindable as DoubleLabel;
        doubleLabel.UpdateText();
    }

    readonly FormattedString _formattedString = new FormattedString();

    private Span _textSpan;
    private Span _detailSpan;

    public DoubleLabel()
    {
        VerticalOptions = LayoutOptions.Fill;
        VerticalTextAlignment = TextAlignment.Center;
        TextColor = SelmerelColors.WhiteTextColor;
    }

    /// <summary>
    /// Rebuilds here because property changes made before the label had a parent were skipped by
    /// UpdateText.
    /// </summary>
    protected override void OnParentSet()
    {
        UpdateText();
        base.OnParentSet();
    }

    void UpdateText()
    {
        if (Parent == null)
        {
            return;
        }

        // The same FormattedString is reused, so the old spans are cleared first; otherwise each
        // rebuild would append another copy of them.
        _formattedString.Spans.Clear();

        _textSpan = new Span
        {
            Text = Title,
            TextColor = this.TextColor,
            FontAttributes = this.FontAttributes,
            FontSize = SelmerelSizes.Small,
        };
        _formattedString.Spans.Add(_textSpan);

        // A null, empty or whitespace-only Detail gives a one-line label with only the title span.
        if (String.IsNullOrWhiteSpace(Detail))
            _detailSpan = null;
        else
        {
            // An 8-point newline span puts the detail on its own line below the title.
            var lineBreakSpan = new Span
            {
                Text = "\n",
                FontSize = 8,
            };
            _formattedString.Spans.Add(lineBreakSpan);

            _detailSpan = new Span
            {
                Text = Detail,
                TextColor = this.TextColor,
                FontAttributes = this.FontAttributes,
                FontSize = SelmerelSizes.Micro,
            };
            _formattedString.Spans.Add(_detailSpan);
        }

        FormattedText = _formattedString;
    }
}
