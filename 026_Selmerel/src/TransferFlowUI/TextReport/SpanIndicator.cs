/*
 * Immutable record of a highlighted range, its tag text, its fill color and its border color.
 * SpanIndicatorAdormentManager stores it as an adornment's tag and reads it back when drawing.
 */
using System.Windows.Media;
using QuaneniaSoftware.Text.Tagging;
using Selmerel.Transfer;
using Range = Selmerel.Transfer.Range;

namespace Selmerel.TransferFlowUI.TextReport;

public class SpanIndicator : ITag
{
    public Range Range { get; }
    public string Tag { get; }

    public Color Color { get; }
    public Color BorderColor { get; }

    public SpanIndicator(Range range, string tag, Color color, Color borderColor)
    {
        Tag = tag;
        Range = range;
        Color = color;
        BorderColor = borderColor;
    }
}
