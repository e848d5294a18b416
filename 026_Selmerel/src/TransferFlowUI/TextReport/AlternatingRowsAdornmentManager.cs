/*
 * Paints a full-width background band behind each visible line of a read-only editor, alternating
 * two colors from application resources by whether the line number is odd. PaintAlternatingRows
 * rebuilds the whole layer on each call and stores the chosen color in each adornment's tag.
 * OnDrawAdornment reads that color back to fill the rectangle. The layer is ordered before the
 * SpanIndicator layer.
 */
using System.Windows;
using System.Windows.Media;
using QuaneniaSoftware.Windows;
using QuaneniaSoftware.Windows.Controls.Rendering;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation;

namespace Selmerel.TransferFlowUI.TextReport;

public class AlternatingRowsAdornmentManager : AdornmentManagerBase<IEditorView>
{
    static readonly AdornmentLayerDefinition layerDefinition = new AdornmentLayerDefinition("AlternatingRows", new[]
    {
        new QuaneniaSoftware.Text.Utility.Ordering("SpanIndicator", QuaneniaSoftware.Text.Utility.OrderPlacement.Before),
    });

    public AlternatingRowsAdornmentManager(IEditorView view)
        : base(view, layerDefinition, false)
    {

    }

    void OnDrawAdornment(TextViewDrawContext context, IAdornment adornment)
    {
        var color = (Color)adornment.Tag;
        context.FillRectangle(new Rect(adornment.Location, adornment.Size), color);
    }

    public void PaintAlternatingRows()
    {
        // Clearing first means repeated calls never stack bands, and an editable document is left
        // with no bands at all.
        AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ViewUpdated);

        if (!View.SyntaxEditor.Document.IsReadOnly)
            return;

        foreach (var item in View.VisibleViewLines)
        {
            var bounds = item.Bounds;
            // Setting Width to the viewport's right edge stretches each band across the text area,
            // whatever width the line's own bounds have.
            bounds.Width = View.TextAreaViewportBounds.Right;
            var color = IsOdd(item.StartPosition.Line) ? _oddLineColor : _evenLineColor;
            AdornmentLayer.AddAdornment(AdornmentChangeReason.Added, OnDrawAdornment, bounds, color, null);
        }
    }

    bool IsOdd(int num)
    {
        return num % 2 == 1;
    }

    public Color _oddLineColor => (Color)Application.Current.FindResource("ReportViewRowColor");

    public Color _evenLineColor => (Color)Application.Current.FindResource("ReportViewAlternateRowColor");

    protected override void OnClosed()
    {
        AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.TokenWalkerRemoved);
        base.OnClosed();
    }
}
