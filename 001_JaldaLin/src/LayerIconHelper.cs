using SkiaSharp;

namespace JaldaLin;

/// <summary>
/// The outline icons drawn over a layer bar for each effect. Chase and Fluorescent are drawn by
/// SkiaLayerBarHelper itself; the outlines of the other effects are not in the app, so they get
/// no icon (callers skip a null path).
/// </summary>
public static class LayerIconHelper
{
    public static SKPath GetBezierIconPath(LayerFx fx)
    {
        return null;
    }
}
