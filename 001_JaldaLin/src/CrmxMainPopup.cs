namespace JaldaLin;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Popup with TX and RX radio buttons above a two-tab container, used to view and switch the CRMX
/// mode. The starting tab comes from the tx argument. Choosing the other button asks
/// CrmxNavigation.SwitchMode to change the device mode before that tab is shown, and the selection
/// is reverted if the switch fails. While the popup is visible, a timer refreshes the current tab
/// every 5 seconds on the main thread.
/// </summary>
public class CrmxMainPopup : CrmxBasePopup, IScrollPopup
{
    /// <summary>
    /// Keys are tab indexes, 0 for TX and 1 for RX, matching the order in which the container
    /// creates its tabs.
    /// </summary>
    private readonly RadioGroup<int, IRadioButton> _tabRadioGroup;
    private readonly CrmxMainTabContainer _tabs;
    private Timer _refreshTimer;
    /// <summary>
    /// Blocks re-entry into the value-changed handler, including the revert that the handler makes
    /// itself.
    /// </summary>
    private bool _tabChanging = false;

    public CrmxMainPopup(bool tx) : base()
    {
        Title = Localization.Current.todo_crmx;

        var txRadioButton = new TextRadioButton { Text = Localization.Current.todo_crmx_tx_mode };
        var rxRadioButton = new TextRadioButton { Text = Localization.Current.todo_crmx_rx_mode };
        _tabRadioGroup = new RadioGroup<int, IRadioButton>
        {
            Buttons = new Dictionary<int, IRadioButton>
            {
                {0, txRadioButton},
                {1, rxRadioButton},
            },
        };
        var buttonGrid = new Grid
        {
            ColumnSpacing = SelmerelSizes.Spacing,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star },
            },
        };
        buttonGrid.Children_Add(txRadioButton, 0, 0);
        buttonGrid.Children_Add(rxRadioButton, 1, 0);
        var grid = new Grid()
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star },
            },
        };
        _tabs = new CrmxMainTabContainer(2);
        grid.Children_Add(buttonGrid, 0, 0);
        grid.Children_Add(_tabs, 0, 1);

        // The value is set before the handler is attached, so the initial selection does not
        // trigger a mode switch.
        _tabRadioGroup.Value = tx ? 0 : 1;
        _tabs.ShowTab(_tabRadioGroup.Value);
        _tabRadioGroup.ValueChanged += TabRadioGroupValueChangedHandler;

        AddButton(Localization.Current.general_done, DoneClicked);

        Content = grid;
    }

    private void DoneClicked(object sender, EventArgs e)
    {
        PopupResult = PopupResult.OK;
        SelmerelNavigation.Current.ClosePopup(this);
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        StartRefreshTimer();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        StopRefreshTimer();
    }

    private async void TabRadioGroupValueChangedHandler(object sender, ValueChangedEventArgsT<int> e)
    {
        if (_tabChanging)
            return;
        _tabChanging = true;

        var index = e.NewValue;
        try
        {
            // The tab changes only after the switch completes without throwing.
            await CrmxNavigation.SwitchMode(index == 0);
            _tabs.ShowTab(index);
        }
        catch (TaskCanceledException)
        {
        }
        catch (Exception)
        {
            // On failure the selection flips back, so a failed switch to RX (1) resets it to TX
            // (0), and the still-set flag stops this from starting another switch. A cancelled
            // switch keeps the new selection and leaves the tab unchanged.
            _tabRadioGroup.Value = index == 0 ? 1 : 0;
        }
        finally
        {
            _tabChanging = false;
        }
    }

    private void StartRefreshTimer()
    {
        // The first refresh runs immediately and then every 5 seconds; each appearance creates a
        // new timer.
        _refreshTimer = new Timer(RefreshTimerHandler, null, 0, 5000);
    }

    private void StopRefreshTimer()
    {
        _refreshTimer?.Dispose();
        _refreshTimer = null;
    }

    private void RefreshTimerHandler(object state)
    {
        // The tab is read on the timer thread and refreshed on the main thread; a null tab, or one
        // that is not a CrmxMainTab, is skipped.
        var tab = _tabs.CurrentTab as CrmxMainTab;
        MainThread.BeginInvokeOnMainThread(() =>
        {
            tab?.Refresh();
        });
    }
}
