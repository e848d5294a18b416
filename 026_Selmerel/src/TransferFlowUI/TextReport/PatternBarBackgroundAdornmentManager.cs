/*
 * Fills the editor background with the pattern bar color from the shared report colors, in a layer
 * ordered before the selection layer. CreatePatternBarBackgroundAdornment adds one adornment of
 * the given size at the origin and records that size. OnDrawAdornment then paints it.
 */
using QuaneniaSoftware.Windows.Controls.Rendering;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Implementation;
using Selmerel.TransferControls;
using QuaneniaSoftware.Text.Utility;
using System.Windows;
using System.Windows.Media;

namespace Selmerel.TransferFlowUI.TextReport;

internal class PatternBarBackgroundAdornmentManager : AdornmentManagerBase<IEditorView>
{

    static readonly AdornmentLayerDefinition layerDefinition = new AdornmentLayerDefinition("Watermark", new[]
    {
        new Ordering(AdornmentLayerDefinitions.Selection.Key, OrderPlacement.Before),
    });

    private double Width { get; set; }

    private double Height { get; set; }

    public PatternBarBackgroundAdornmentManager(IEditorView view)
        : base(view, layerDefinition)
    {

    }

    public IAdornment CreatePatternBarBackgroundAdornment(double width, double height)
    {
        Width = width;
        Height = height;

        return AdornmentLayer.AddAdornment(AdornmentChangeReason.Added, OnDrawAdornment, new Rect(0, 0, width, height), null, null);
    }


    /// <summary>
    /// The fill covers the draw context's bounds rather than the adornment's own rectangle, and a
    /// new brush is built on each draw, so a changed setting shows on the next repaint.
    /// </summary>
    void OnDrawAdornment(TextViewDrawContext context, IAdornment adornment)
    {
        var bounds = context.Bounds;
        // Truncation means a width such as 0.6 counts as zero, and nothing is drawn.
        if ((int)bounds.Width == 0 || (int)bounds.Height == 0)
            return;

        var bounds1 = new Rect(bounds.Location, bounds.Size);
        var brush = new SolidColorBrush(FlowColors.Instance.FlowColorsTextReport.PatternBarBackgroundColor);

        context.FillRectangle(bounds1, brush);
    }

    protected override void OnClosed()
    {
        AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.TokenWalkerRemoved);
        base.OnClosed();
    }
}
