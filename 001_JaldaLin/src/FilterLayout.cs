/*
 * Common scrollable base for filter panels, with the default background colour.
 */
namespace JaldaLin;

public class FilterLayout : CustomScrollView2
{
    protected FilterLayout()
    {
        BackgroundColor = SelmerelColors.DefaultBackgroundColor;
    }
}
