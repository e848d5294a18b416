/*
 * Draws dashed vertical guides at given character columns across a fixed-length text view, in a
 * layer ordered after the SpanIndicator layer. CreateColumnGuideAdornment places an adornment at
 * the column's pixel position and keeps its color in the tag. OnDrawAdornment draws a dash from
 * that point down to the bottom of the text area. RemoveAllColumnGuides uses the same tag to
 * remove guides selectively.
 */
using QuaneniaSoftware.Windows.Controls.Rendering;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.TextReport.Fixed_Length;

internal class ColumnGuideAdormentManager : AdornmentManagerBase<IEditorView>
{
    static readonly AdornmentLayerDefinition layerDefinition = new AdornmentLayerDefinition("ColumnGuide", new[]
    {
        new QuaneniaSoftware.Text.Utility.Ordering("SpanIndicator", QuaneniaSoftware.Text.Utility.OrderPlacement.After),
    });
    public int columnNumber;

    public ColumnGuideAdormentManager(IEditorView view)
        : base(view, layerDefinition)
    {

    }

    /// <summary>
    /// With the default color, every guide is removed; otherwise only guides whose tag equals the
    /// given color are removed, so guides of different colors can be cleared independently.
    /// </summary>
    public void RemoveAllColumnGuides(Color color = default(Color))
    {
        if (color == default)
        {
            AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.TokenWalkerCaretChanged);
        }
        else
        {
            var col = new List<IAdornment>();
            foreach (var item in AdornmentLayer.Adornments)
            {
                if ((Color)item.Tag == color)
                {
                    col.Add(item);
                }
            }

            AdornmentLayer.RemoveAdornments(AdornmentChangeReason.TokenWalkerCaretChanged, col);
        }
    }

    public IAdornment CreateColumnGuideAdornment(int column, Color color)
    {
        // Column 10 with a 7-pixel character width, viewport X of 40 and horizontal scroll of 20
        // gives x = 40 + 70 − 20 = 90.
        double x = View.TextAreaViewportBounds.X + column * View.DefaultCharacterWidth - View.ScrollState.HorizontalAmount;
        double y = View.TextAreaViewportBounds.Y;

        return AdornmentLayer.AddAdornment(AdornmentChangeReason.Added, OnDrawAdornment, new Rect(x, y, View.TextAreaViewportBounds.Width, View.TextAreaViewportBounds.Height), color, null);
    }

    /// <summary>
    /// Only the adornment's X and top are used, so the guide runs from its creation point to the
    /// text area's bottom regardless of the stored rectangle size.
    /// </summary>
    void OnDrawAdornment(TextViewDrawContext context, IAdornment adornment)
    {
        var boundsEnd = new Point(adornment.Location.X, context.TextAreaBounds.Bottom);

        var color = (Color)adornment.Tag;

        context.DrawLine(adornment.Location, boundsEnd, color, LineKind.Dash, 1f);
    }

    protected override void OnClosed()
    {
        AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.TokenWalkerRemoved);
        base.OnClosed();
    }
}
