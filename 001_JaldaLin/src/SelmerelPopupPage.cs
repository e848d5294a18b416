/*
 * Hosts a `BasePopup` as the only child of a single-cell page, so popup content can be shown as an
 * ordinary page. While the page is visible it registers itself with the native service as the
 * global touch handler and forwards touches to the current slider. On disappearing it notifies the
 * popup first, then clears the registration.
 */
using Microsoft.Maui.Controls.Shapes;

namespace JaldaLin;

public class SelmerelPopupPage : SelmerelBasePage, IGlobalTouchHandler
{
    private readonly BasePopup _popup;

    /// <summary>
    /// Standart popup view, that you can shown as non modal page instead popup window
    /// </summary>
    public SelmerelPopupPage(BasePopup popup)
    {
        _popup = popup;

        var pageContent = new SelmerelPageContent
        {
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star)),
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star))
        };

        pageContent.Children.Add(_popup);

        SetPageContent(pageContent);
    }

    protected override void OnAppearing()
    {
        GlobalTouchHandlerHelper.OnAppearing(this);
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        // The popup is told it is disappearing before the touch handler is unregistered and before
        // the base page handles the event.
        _popup.Disappearing();
        GlobalTouchHandlerHelper.OnDisappearing();

        base.OnDisappearing();
    }

    /// <summary>
    /// Returning false for every point means this handler does not claim any touch for itself.
    /// </summary>
    bool IGlobalTouchHandler.GlobalTouchShouldReceive(double x, double y) => false;
    /// <summary>
    /// If no slider is current, the touch is dropped.
    /// </summary>
    void IGlobalTouchHandler.GlobalTouchHandler(TouchActionType type, double x, double y) => BaseSlider.Current?.GlobalTouchHandler(type, x, y);
}

public class GlobalTouchHandlerHelper
{
    public static void OnAppearing(IGlobalTouchHandler handler)
    {
        // Any exception from resolving the service or setting the handler is caught and ignored,
        // so showing the page continues without touch forwarding.
        try { JaldaLin.SelmerelContainer.Current.Resolve<INativeService>().SetGlobalTouchHandler(handler); }
        catch (Exception ) { }
    }

    public static void OnDisappearing()
    {
        try { JaldaLin.SelmerelContainer.Current.Resolve<INativeService>().SetGlobalTouchHandler(null); }
        catch (Exception ) { }
    }
}
