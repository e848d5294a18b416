/*
 * RX tab that lays out receiver content in an element grid inside a scroll view, and registers
 * itself as the CRMX status listener while it is visible. A status response refreshes the content
 * on the main thread only when it reports a change, and the popup's timer can also call Refresh
 * directly.
 */
namespace JaldaLin;
using System;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using static Messages;

public class CrmxMainRxTab : CrmxMainTab, ICrmxStatusListener
{
    private const string TAG = "Crmx/" + nameof(CrmxMainRxTab);
    private CrmxContent _content;

    public CrmxMainRxTab() : base()
    {
        Logger.Info(TAG);
	    ElementGrid grid = new ElementGrid(10, 4, 5)
        {
            Padding = SelmerelSizes.Spacing,
        };

        int idx = 0;
        _content = new CrmxContentRx();
        _content.Attach(grid, idx);

        var scrollView = new ScrollView { Content = grid };
        Content = scrollView;
    }

    protected override void OnAppearing()
    {
        Logger.Info(TAG);
	    base.OnAppearing();
        CrmxTools.StatusListener = this;
    }

    protected override void OnDisappearing()
    {
        Logger.Info(TAG);
	    base.OnDisappearing();
        // Clears the shared static listener, which also drops any listener another view registered
        // in the meantime.
        CrmxTools.StatusListener = null;
    }

    public override void Refresh()
    {
        Logger.Info(TAG);
	    _content.Refresh();
    }

    void ICrmxStatusListener.OnInfoResponse_127(bool changed)
    {
        Logger.Info(TAG, $"changed:{changed}");
	    if (!changed)
            return;
        // Unchanged responses return early; changes are sent to the main thread before the content
        // is refreshed.
        MainThread.BeginInvokeOnMainThread(new Action(Refresh));
    }
}
