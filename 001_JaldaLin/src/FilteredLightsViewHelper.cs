/*
 * Adds a filter button to a lights view and keeps a filter bar in that view in step with the
 * shared light filter. Clicking the button opens a filter popup, and an OK result leads to
 * Refresh. Refresh removes any old bar, adds a new one while the filter is active, and asks the
 * view to reload its lights. The bar's reset click clears the filter and refreshes again.
 */
namespace JaldaLin;

public class FilteredLightsViewHelper
{
    private readonly IFilteredLightsView _view;

    private ToolbarButton? _filterButton;
    private LightFilterBar? _filterBar;

    public FilteredLightsViewHelper(IFilteredLightsView view)
    {
        _view = view;
    }

    /// <summary>
    /// Each call creates and wires a new button, and the field keeps only the latest one.
    /// </summary>
    public ToolbarButton CreateFilterButton()
    {
        _filterButton = new ToolbarButton("toolbar_ic_action_filter.png", false)
        {
            AutomationId = "filter_button"
        };
        _filterButton.Clicked += FilterButtonClickedHandler;
        return _filterButton;
    }

    private async void FilterButtonClickedHandler()
    {
        var popup = new LightsFilterPopup();
        var result = await SelmerelNavigation.Current.ShowPopup(popup);

        // Any popup result other than OK leaves both the filter and the view as they were.
        if (result != PopupResult.OK)
        {
            return;
        }

        Refresh();
    }

    public void ResetFilter()
    {
        DataService.Instance.LightFilter.ResetFilter();
        Refresh();
    }

    public void Refresh()
    {
        // The old bar is always removed first, so repeated refreshes never leave two bars or a
        // second ResetClicked subscription.
        RemoveLightsFilterBar();

        if (DataService.Instance.LightFilter.IsFiltered)
        {
            _filterBar = new LightFilterBar();
            _filterBar.Layout.ResetClicked += ResetFilter;
            _view.AddLightsFilterBarLayout(_filterBar.Layout);
        }

        _view.RefreshLights();
    }

    private void RemoveLightsFilterBar()
    {
        if (_filterBar == null)
        {
            return;
        }

        // Unsubscribing before the bar is dropped stops a discarded bar from still resetting the
        // filter.
        _filterBar.Layout.ResetClicked -= ResetFilter;
        _view.RemoveLightsFilterBarLayout(_filterBar.Layout);
        _filterBar = null;
    }
}
