/*
 * Puts a view one ZIndex above the highest child of the layout.
 */
namespace JaldaLin;

public static class LayoutExtension
{
    public static void RaiseChild(this Layout layout, VisualElement view)
    {
        // Max throws on an empty sequence, so the view must already be among the children.
        int maxZIndex = layout.Children.Max(c => c.ZIndex);
        view.ZIndex = maxZIndex + 1;
    }
}
