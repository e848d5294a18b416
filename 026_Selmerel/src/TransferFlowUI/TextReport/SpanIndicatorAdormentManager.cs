/*
 * Draws rounded rectangles over ranges of a read-only report, in a layer ordered before the
 * selection layer. AddSpanIndicator picks the visible lines that the indicator's range covers, and
 * GetIndicatorBound turns those lines and the range's columns into pixel bounds. The adornment
 * keeps the SpanIndicator as its tag, so DrawSpanIndicator can choose margins, colors and border
 * style from it. Region indicators get a dashed border and a smaller vertical inset; others get a
 * fill only.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls.Rendering;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Range = Selmerel.Transfer.Range;
using TextPosition = QuaneniaSoftware.Text.TextPosition;

namespace Selmerel.TransferFlowUI.TextReport;

internal class SpanIndicatorAdormentManager : AdornmentManagerBase<IEditorView>
{
    static readonly AdornmentLayerDefinition layerDefinition = new AdornmentLayerDefinition("SpanIndicator",
        new[] {
    new QuaneniaSoftware.Text.Utility.Ordering(AdornmentLayerDefinitions.Selection.Key, QuaneniaSoftware.Text.Utility.OrderPlacement.Before),
        });
    /// <summary>
    /// Pixels trimmed from the top of the first line and the bottom of the last line when the
    /// indicator's vertical extent is computed.
    /// </summary>
    private int LineSpaceTop;
    private int LineSpaceBottom;

    private float RoundnessRadius { get; set; }

    private double HorizontalScrollAmount => View.ScrollState.HorizontalAmount;

    private double EditorsLastVisibleX => View.TextAreaViewportBounds.Right;

    private double LineNumberIndicatorMargin => View.TextAreaViewportBounds.X;

    public SpanIndicatorAdormentManager(IEditorView view)
        : base(view, layerDefinition)
    {
        RoundnessRadius = 3.5f;
        LineSpaceTop = 2;
        LineSpaceBottom = 2;
    }

    private Rect GetIndicatorBound(ITextViewLine startLine, ITextViewLine endLine, Range range)
    {
        double x = default; double width = default;
        Rearrange(ref x, ref width);

        double y = default; double height = default;
        Align(ref y, ref height);

        return new Rect(x, y, width, height);

        void Rearrange(ref double x, ref double width)
        {
            var startColumn = CalculateColumn(startLine.StartPosition.Line, range.Start.Column);
            var endColumn = CalculateColumn(endLine.StartPosition.Line, range.End.Column);

            // Clamping keeps the rectangle inside the text viewport: a start scrolled left of the
            // margin snaps to the margin, and an end past the right edge snaps to that edge.
            startColumn = startColumn < LineNumberIndicatorMargin ? LineNumberIndicatorMargin : startColumn;
            endColumn = endColumn < EditorsLastVisibleX ? endColumn : EditorsLastVisibleX;

            if (startColumn > endColumn)
            {
                //swap so that the width is positive
                (startColumn, endColumn) = (endColumn, startColumn);
            }

            x = startColumn;
            width = endColumn - startColumn;
        }

        void Align(ref double y, ref double height)
        {
            y = startLine.Bounds.Y + LineSpaceTop;
            // With the first line at Y 100 and the last at Y 140 with a height of 20, y is 102 and
            // height is 140 − 100 + 20 − 4 = 56.
            height = System.Math.Abs(endLine.Bounds.Y - startLine.Bounds.Y + endLine.Bounds.Height - LineSpaceTop - LineSpaceBottom);
        }

        double CalculateColumn(double line, double character)
        {
            character = character != -1
                ? character
                : startLine.CharacterCount; // -1 stands for the end of the line

            // Character X plus the line number margin minus the horizontal scroll gives the x
            // position; for example, X 60 with margin 40 and scroll 10 gives 90.
            return View.GetCharacterBounds(new TextPosition((int)line, (int)character, false)).X + LineNumberIndicatorMargin - HorizontalScrollAmount;
        }
    }

    internal void AddSpanIndicator(SpanIndicator indicator)
    {
        if (!View.SyntaxEditor.Document.IsReadOnly)
            return;

        // Only currently visible lines are taken, so an indicator is sized to the visible part of
        // its range, and one whose range is entirely off screen adds nothing.
        var textViewLines = View.VisibleViewLines.Where(line =>
          line.StartPosition.Line >= indicator.Range.Start.Line &&
           line.StartPosition.Line <= indicator.Range.End.Line);

        if (!textViewLines.Any())
            return;

        var indicatorBounds = GetIndicatorBound(textViewLines.FirstOrDefault(), textViewLines.LastOrDefault(), indicator.Range);

        AdornmentLayer.AddAdornment(AdornmentChangeReason.Added, DrawSpanIndicator, indicatorBounds, indicator, null);
    }

    private void DrawSpanIndicator(TextViewDrawContext context, IAdornment adornment)
    {
        if (adornment.Tag is not SpanIndicator indicator)
            return;

        // A region indicator is inset 2 pixels at top and bottom, others 4. With a height of 20, a
        // non-region rectangle starts 4 lower and is 12 high, and one under 8 high is not drawn.
        var indicatorMargines = indicator.Tag.Equals(Strings.RegionSpanIndicator) ? 2 : 4;
        var indicatorWidthMargin = 3;

        if (adornment.Size.Width < indicatorWidthMargin || adornment.Size.Height < indicatorMargines * 2)
            return;

        var rect = new Rect(adornment.Location.X, adornment.Location.Y + indicatorMargines, adornment.Size.Width - indicatorWidthMargin, adornment.Size.Height - indicatorMargines * 2);

        var fillColor = indicator.Color;

        context.FillRoundedRectangle(rect, (int)RoundnessRadius, fillColor);

        var pen = CreatePen(indicator);

        context.DrawRoundedRectangle(rect, (int)RoundnessRadius, pen);
    }

    private Pen CreatePen(SpanIndicator spanIndicator)
    {
        var pen = new Pen(new SolidColorBrush
        {
            Color = spanIndicator.BorderColor
        }, 1.4);

        // Non-region indicators get a transparent border, so only their fill shows; region
        // indicators get a dashed border in BorderColor.
        if (!spanIndicator.Tag.Equals(Strings.RegionSpanIndicator))
        {
            pen.Brush = Brushes.Transparent;
        }
        else
        {
            pen.DashStyle = DashStyles.Dash;
        }

        return pen;
    }

    protected override void OnClosed()
    {
        AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.TokenWalkerRemoved);
        base.OnClosed();
    }

    public void RemoveAllSpanIndicators()
    {
        AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.TokenWalkerCaretChanged);
    }
}
