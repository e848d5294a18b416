/*
 * Lets the user edit a copy of the shared LightFilter. OK copies the edits back and reports OK;
 * Cancel closes the popup, leaving the shared filter untouched and the result at Cancel.
 */
namespace JaldaLin;

public class LightsFilterPopup : SelmerelPopup
{
    private readonly LightFilter _filter;
    private readonly LightFilterController _controller;
    public LightsFilterPopup()
    {
        _filter = DataService.Instance.LightFilter;
        Margin = new Thickness(0);
        // Zero margin and padding let the filter layout use the whole content area.
        _content.Padding = 0;
        // The controller changes its filter on every tap, so it is handed a clone rather than the
        // shared instance.
        var origFilter = new LightFilter();
        _filter.CloneTo(origFilter);
        _controller = new LightFilterController(origFilter);
        // Buttons are placed left to right in the order they are added: Cancel, then OK.
        AddCancelButton(CancelClickedHandler);
        AddOKButton(OkClickedHandler);
        Content = _controller.Layout;
    }

    private void OkClickedHandler(object? sender, EventArgs e)
    {
        // The result is set before ClosePopup, so Disappearing completes the task with OK.
        _controller.Filter.CloneTo(_filter);
        PopupResult = PopupResult.OK;
        SelmerelNavigation.Current.ClosePopup(this);
    }
    private void CancelClickedHandler(object? sender, EventArgs e)
    {
        SelmerelNavigation.Current.ClosePopup(this);
    }
}
