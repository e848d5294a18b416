/*
 * Base for filter bars, holding the layout that subclasses fill with tiles.
 */
namespace JaldaLin;

public class FilterBar
{
    public FilterBarLayout Layout { get; }

    protected FilterBar()
    {
        Layout = new FilterBarLayout();
    }
}
