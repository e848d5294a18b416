/*
 * Shows a mode switch in the first grid row and, beneath it, a content block that is rebuilt each
 * time the mode is loaded or switched. On appearing it reads the mode through CrmxNavigation, sets
 * the switch, hooks the toggling handler, builds the content and registers itself as the CrmxTools
 * status listener. On disappearing it unregisters and, unless the bridge data is a simulation,
 * calls CrmxCore.OverridePower_1500_Sync(false). Status responses that report a change while the
 * switch is toggled queue a content refresh on the main thread.
 */
using JaldaLin.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class BridgeContextCrmxTab : BridgeContextTab, ICrmxStatusListener
{
    private const string TAG = $"{nameof(Connection)}/{nameof(BridgeContextCrmxTab)}";

    private readonly ElementGrid _elementGrid;
    private readonly SwitchButton _mode;

    private CrmxContent? _content;

    public BridgeContextCrmxTab(BridgeContextPopup2 popup, Bridge bridge) : base(popup, bridge, false)
    {
        _elementGrid = new ElementGrid(40, 4, 5, -1)
            {
                Padding = SelmerelSizes.Spacing
            }
            ;

        // Row counter; the mode switch takes row 0, which is why UpdateContent attaches the
        // content from row 1.
        var j = 0;

        var label = new MyLabel("Mode");
        _mode = new SwitchButton("TX", "RX");
        _elementGrid.AddElementControls(j++, label, _mode);

        var scroll = new ScrollView
        {
            Content = _elementGrid
        };

        Content = scroll;
    }

    /// <summary>
    /// Any exception from reading the mode is swallowed, so the tab can stay without content,
    /// without the toggling handler and unregistered as listener.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        Logger.Info(TAG);

        try
        {
            var rx = await CrmxNavigation.GetMode();
            _mode.IsToggled = !rx;
            // The handler is attached only after the initial value is set, so loading the mode
            // does not send a switch command; it is detached first so it is attached only once.
            _mode.Toggling -= ModeTogglingHandler;
            _mode.Toggling += ModeTogglingHandler;

            UpdateContent();

            CrmxTools.StatusListener = this;
        }
        catch
        {
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        Logger.Info(TAG);

        CrmxTools.StatusListener = null;

        if (BridgeData.Current.IsSimulation())
        {
            return;
        }

        CrmxCore.OverridePower_1500_Sync(false);
    }

    /// <summary>
    /// Content errors are logged and dropped, and the task is already completed when returned, so
    /// callers never see a failure.
    /// </summary>
    public override Task Refresh(CancellationTokenSource? cts)
    {
        Logger.Info(TAG);
        
        try
        {
            RefreshContent();
        }
        catch (Exception exc)
        {
            Logger.Warn(TAG, exc);
            // Ignore.
        }
        finally
        {
            Logger.Info(TAG);
        }

        return Task.CompletedTask;
    }

    private void RefreshContent()
    {
        Logger.Info(TAG);
        // _content is null until UpdateContent has run once, so refreshing before a successful
        // appearance does nothing.
        _content?.Refresh();
    }

    /// <summary>
    /// Runs after the user's toggle; if SwitchMode throws, the switch value and the content are
    /// left as the toggle left them.
    /// </summary>
    private async void ModeTogglingHandler(object? sender, EventArgs e)
    {
        var tx = _mode.IsToggled;
        Logger.Info(TAG, $"tx:{tx}");

        try
        {
            await CrmxNavigation.SwitchMode(tx);

            _mode.IsToggled = !tx;

            UpdateContent();
        }
        catch
        {
            // ignore.
        }
    }

    /// <summary>
    /// The old block is detached before the new one attaches at row 1, so only one block sits below
    /// the switch. A toggled switch builds CrmxContentRx, an untoggled one CrmxContentTx.
    /// </summary>
    private void UpdateContent()
    {
        _content?.Detach();
        _content = null;

        var rx = _mode.IsToggled;

        _content = rx
            ? new CrmxContentRx()
            : new CrmxContentTx();

        _content.Attach(_elementGrid, 1);
    }

    /// <summary>
    /// Marshals to the main thread because the refresh touches controls. Example: changed = true
    /// with the switch untoggled returns without refreshing.
    /// </summary>
    void ICrmxStatusListener.OnInfoResponse_127(bool changed)
    {
        var rx = _mode.IsToggled;
        Logger.Info(TAG, $"changed:{changed}, rx:{rx}");

        if (!changed || !rx)
        {
            return;
        }

        MainThread.BeginInvokeOnMainThread(RefreshContent);
    }
}
