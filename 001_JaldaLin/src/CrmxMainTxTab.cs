/*
 * TX tab that places transmitter content in an element grid inside a scroll view, tells the
 * content each time the tab appears, and refreshes it on request. Unlike the RX tab, it registers
 * no status listener.
 */
namespace JaldaLin;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

public class CrmxMainTxTab : CrmxMainTab
{
    private const string TAG = "Crmx/" + nameof(CrmxMainTxTab);
    private CrmxContent _content;

    public CrmxMainTxTab() : base()
    {
        Logger.Info(TAG);
	    ElementGrid grid = new ElementGrid(20, 4, 5)
        {
            Padding = SelmerelSizes.Spacing,
        };

        int idx = 0;
        _content = new CrmxContentTx();
        _content.Attach(grid, idx);

        var scrollView = new ScrollView { Content = grid };
        Content = scrollView;
    }

    protected override void OnAppearing()
    {
        Logger.Info(TAG);
	    base.OnAppearing();
        _content.Appearing();
    }

    public override void Refresh()
    {
        Logger.Info(TAG);
	    _content.Refresh();
    }
}
