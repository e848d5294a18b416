/*
 * Hosts a bridge's settings popup: four tab buttons over a BridgeContextPopupTabContainer, plus
 * Done and, in developer mode, a legacy-menu button. While the popup is shown, Worker repeats
 * WorkerImpl passes. Each pass creates _cts, then loops: it sets which tab buttons are visible
 * from connection state, product and firmware, refreshes the current tab, and sleeps 500 ms on tab
 * 0 or 3000 ms otherwise. Switching tabs or a NODE_STATUS change cancels _cts, which ends the
 * pass, and the next one starts at once with a fresh token. OnAppearing starts the loop, and
 * OnDisappearing stops it by clearing _working and cancelling.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace JaldaLin;

public class BridgeContextPopup2 : BasePopup, INavigationBridgeElement, IScrollPopup {
    private const string TAG = "Connection/BridgeContextPopup2";
    private readonly Bridge _bridge;
    /// <summary>
    /// Token of the running WorkerImpl pass; null between passes because each pass clears it on
    /// exit.
    /// </summary>
    private CancellationTokenSource _cts;
    // tab buttons
    private readonly TextRadioButton _manageButton;
    private readonly TextRadioButton _wifiButton;
    private readonly TextRadioButton _nodeButton;
    private readonly TextRadioButton _crmxButton;

    private readonly RadioGroup<int,IRadioButton> _tabRadioGroup; 
    
    private readonly Grid _buttons;
    private readonly BridgeContextPopupTabContainer _tabs;

    /// <summary>
    /// _working asks the loop to keep going; _loopRunning tells whether a Worker loop is still
    /// alive.
    /// </summary>
    private bool _working;
    private bool _loopRunning;

    public BridgeContextPopup2(Bridge bridge) {
        Logger.Info(TAG, "", ".ctor");
            
        _bridge = bridge;
        
        CreateHeader();

        _manageButton = new TabRadioButton() {
            Text = "Manage"
        };
        _wifiButton = new TabRadioButton() {
            Text = "Wi-Fi\nsettings"
        };
        _nodeButton = new TabRadioButton() {
            Text = "Node\nsettings"
        };
        _crmxButton = new TabRadioButton() {
            Text = "CRMX"
        };

        // Keys must equal the BridgeContextPopupTabId values, since ShowTab casts the enum to
        // these keys and CreateTab compares them with the enum. The grid columns use the same
        // numbers, which puts CRMX in column 1.
        _tabRadioGroup = new RadioGroup<int, IRadioButton>() {
            Buttons = new Dictionary<int, IRadioButton>() {
                [0] = _manageButton,
                [2] = _wifiButton,
                [3] = _nodeButton,
                [1] = _crmxButton
            }
        };
        
        _buttons = new Grid {
            ColumnSpacing = 1,
            ColumnDefinitions = [
                // MANAGE
                new ColumnDefinition {
                    Width = GridLength.Star
                },
                new ColumnDefinition {
                    Width = GridLength.Star
                },
                // legacy wifi
                new ColumnDefinition {
                    Width = GridLength.Star
                },
                // node
                new ColumnDefinition {
                    Width = GridLength.Star
                },
            ]

        };
        // buttons
        _buttons.Children_Add(_manageButton, 0, 0);
        _buttons.Children_Add(_wifiButton, 2, 0);
        _buttons.Children_Add(_nodeButton, 3, 0);
        _buttons.Children_Add(_crmxButton, 1 ,0);

        // tabs
        var tabLayout = new Grid {
            RowDefinitions = [
                new RowDefinition() {
                    Height = GridLength.Auto
                },
                new RowDefinition {
                    Height = GridLength.Star
                }
            ]
        };


        _tabs = new BridgeContextPopupTabContainer(this, _bridge);

        tabLayout.Children_Add(_buttons, 0, 0);
        tabLayout.Children_Add(_tabs, 0, 1);
        
        // Selects Manage before ValueChanged is subscribed, so this first selection never reaches
        // TabRadioGroupValueChangedHandler.
        ShowTab(BridgeContextPopupTabId.MANAGE);
        _tabRadioGroup.ValueChanged += TabRadioGroupValueChangedHandler;
        SetContent(tabLayout);

        // addbuttons
        AddButton(Localization.Current.general_done, DoneHandler);

        if (SystemInfo.Current.DeveloperMode) {
            AddButton("DEV: legacy menu", (_, _) => { LegacyHandler(); });
        }
    }

    private void ShowTab(BridgeContextPopupTabId index) {
        _tabRadioGroup.Value = (int)index;
        _tabs.ShowTab(_tabRadioGroup.Value);
    }

    private void CreateHeader() {
        Title = BridgeName.GetDisplayTitle(_bridge.Name);

        var viewModel = new BridgeViewModel(_bridge);
        var bridgeView = new BridgeView(true) { BindingContext = viewModel };

        // Replaces the base popup's first child with a BridgeView for this bridge; RemoveAt throws
        // if Children is empty at that point.
        Children.RemoveAt(0);
        Children.Insert(0, bridgeView);

    }

    /// <summary>
    /// Cancelling the current pass makes the loop refresh the new tab at once instead of after the
    /// pending delay.
    /// </summary>
    private void TabRadioGroupValueChangedHandler(object sender, ValueChangedEventArgsT<int> changedEventArgs) {
        Logger.Info(TAG, "", "TabRadioGroupValueChangedHandler");
        var index = changedEventArgs.NewValue;
        _tabs.ShowTab(index);
        RestartWorker();
    }

    protected override void OnAppearing() {
        base.OnAppearing();
        _working = true;
        _bridge.Changed += BridgeRuntimeChangedHandler;
        // Not awaited; the loop runs until OnDisappearing clears _working. A loop still finishing
        // its last pass keeps running instead of a second one being started.
        if (!_loopRunning)
            Worker();
    }

    protected override void OnDisappearing() {
        base.OnDisappearing();
        _working = false;
        _bridge.Changed -= BridgeRuntimeChangedHandler;
        // Cancelling wakes any pending Task.Delay, so the loop sees _working is false without
        // waiting out the interval.
        _cts?.Cancel();
        _tabs.CurrentTab?.Disappearing();
    }


    /// <summary>
    /// Only cancels; Worker then starts a new pass while _working is set. When no pass is running,
    /// _cts is null and nothing happens.
    /// </summary>
    private void RestartWorker() {
        Logger.Info(TAG, "", "RestartWorker");
        _cts?.Cancel();
    }

    private async Task Worker() {
        _loopRunning = true;
        try {
            while (_working) 
                await WorkerImpl();
        } finally {
            _loopRunning = false;
        }
    }

    private async Task WorkerImpl() {
        Logger.Info(TAG, "", "WorkerImpl");
        try {
            // Each pass clears _cts on exit, so a value here means an earlier pass has not
            // finished; Break only stops an attached debugger.
            if(_cts != null)
                System.Diagnostics.Debugger.Break();

            _cts = new CancellationTokenSource();
            do {
                // update tab vis
                var connected = _bridge.Runtime.State == BridgeState.Connected;
                var isBox = ProductId.IsBox(_bridge.Runtime.ProdKey);
                var newFw = BridgeData.Current.CheckFirmwareVersion_5_12_0();
                // Example: a connected box that passes CanWifi, but for which
                // CheckFirmwareVersion_5_12_0 returns false, shows Wi-Fi and Node and hides CRMX;
                // once disconnected, only Manage stays visible.
                var showWifi = connected && isBox && _bridge.CanWifi();
                var showNode = showWifi; // using showWifi as SW version guard
                var showCrmx = connected & isBox && newFw;

                var currentKey = _tabRadioGroup.Value;

                // A selected tab that is about to be hidden falls back to Manage before its button
                // is hidden.
                var mustResetTab = false;
                if (!showWifi && currentKey == (int)BridgeContextPopupTabId.WIFI)
                    mustResetTab = true;
                else if (!showNode && currentKey == (int)BridgeContextPopupTabId.NODE)
                    mustResetTab = true;
                else if (!showCrmx && currentKey == (int)BridgeContextPopupTabId.CRMX) 
                    mustResetTab = true;

                if (mustResetTab) 
                    ShowTab(BridgeContextPopupTabId.MANAGE);
                

                _wifiButton.IsVisible = showWifi;
                _nodeButton.IsVisible = showNode;
                _crmxButton.IsVisible = showCrmx;
                
        
                
                if (_tabs.CurrentTab is not BridgeContextTab currentTab) {
                    System.Diagnostics.Debugger.Break();
                    return;
                }
                await currentTab.Refresh(_cts);
                // Refresh swallows its own exceptions, including cancellation, so this check is
                // what ends the pass when the token was cancelled during a refresh.
                if (_cts.IsCancellationRequested) throw new OperationCanceledException();
                // A cancelled token makes Task.Delay throw OperationCanceledException, which cuts
                // the wait short; key 0 is the Manage button.
                await Task.Delay(_tabRadioGroup.Value == 0 ? 500 : 3000, _cts.Token);
            } while (!_cts.IsCancellationRequested);

            // Sends a normal loop exit through the same ignored-cancellation path as a cancelled
            // delay.
            throw new OperationCanceledException();
        } catch (OperationCanceledException) {
            // ignored
        } catch (Exception ex) {
            // Other errors are logged, then the pass waits the same interval before ending, so it
            // does not retry at once; a cancel still cuts this wait short.
            Logger.Info(TAG, $"error:{ex.Message}", "WorkerImpl");
            try {
                await Task.Delay(_tabRadioGroup.Value == 0 ? 500 : 3000, _cts?.Token ?? CancellationToken.None);
            } catch (OperationCanceledException) {
                // ignored
            }
        } finally {
            Logger.Info(TAG, "", "WorkerImpl");
            // Clearing _cts marks the pass finished; Worker starts the next one if _working is
            // still true.
            _cts = null;
        }
    }

    private void DoneHandler(object sender, EventArgs e) {
        // Done closes with Cancel and LegacyHandler closes with OK, so the caller can tell the two
        // closes apart.
        PopupResult = PopupResult.Cancel;
        SelmerelNavigation.Current.ClosePopup(this);
    }

    public void LegacyHandler() {
        PopupResult = PopupResult.OK;
        SelmerelNavigation.Current.ClosePopup(this);
    }

    private void BridgeRuntimeChangedHandler(BridgeChange change) {
        Logger.Info(TAG, $"change:{change}", "BridgeRuntimeChangedHandler");
        // Only node-status changes restart the pass, refreshing the current tab without waiting
        // out the delay.
        if (change == BridgeChange.NODE_STATUS) RestartWorker();
    }

    void INavigationBridgeElement.OnMessage() {
        Logger.Info(TAG, "", "OnMessage");
    }

    private class TabRadioButton : TextRadioButton {
        public TabRadioButton() {
            // Scales whatever height the base constructor set, so a request of 40 becomes 67.2.
            HeightRequest *= 1.68;
        }
    }
}
