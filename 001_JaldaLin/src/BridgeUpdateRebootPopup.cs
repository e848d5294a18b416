/*
 * A popup shown after a successful upload while the bridge restarts into new firmware. On
 * appearing it takes the bridge service offline. It then either sends a reboot command or, for
 * ESP32 bridges, tells the user to reconnect manually and may drop the connection. A one-second
 * timer counts ticks. On non-ESP32 bridges it reconnects at tick 45 and closes with OK at tick
 * 240, while the button closes with Cancel.
 */
namespace JaldaLin;

public class BridgeUpdateRebootPopup : SelmerelPopup
{
    const string TAG = "BridgeUpdate/BridgeUpdateRebootPopup";
        
    readonly SelmerelLabel _info;
    readonly SelmerelLabel _description;
        
    /// <summary>
    /// Set once at construction, this decides the layout, the button label, the reboot handling and
    /// whether the timer does anything beyond counting.
    /// </summary>
    readonly bool _esp32;
        
    Timer? _timer;
    int _counter;
        
    public BridgeUpdateRebootPopup()
    {
        Logger.Info(TAG, "");
            
        _esp32 = BridgeData.Current.IsEsp32();
        Logger.Info(TAG, $"esp32:{_esp32}");
            
        // Created without a schedule; OnAppearing starts it.
        _timer = new Timer(TimeoutTimerHandler);
        _counter = 0;
            
        Title = Localization.Current.bridge_update_header;
        StackLayout stackLayout = new StackLayout();
        if (!_esp32)
        {
            var progress = new ActivityIndicator
            {
                Color = Colors.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsRunning = true,
            };

            stackLayout.Children.Add(progress);
        }

        _description = new SelmerelLabel
        {
            Margin = 4,
            LineBreakMode = LineBreakMode.WordWrap,
        };
        stackLayout.Children.Add(_description);

        _info = new SelmerelLabel
        {
            Margin = 4,
            LineBreakMode = LineBreakMode.WordWrap,
            FontSize = SelmerelSizes.Micro,
        };
        stackLayout.Children.Add(_info);
        Content = stackLayout;

        // ESP32 bridges get an OK label and the others get Cancel, but both buttons close with
        // PopupResult.Cancel.
        string title = _esp32 ? Localization.Current.general_ok : Localization.Current.general_cancel;
        AddButton(title, CloseHandler);
    }
        
    protected override void OnAppearing()
    {
        base.OnAppearing();
            
        BridgeService.Current.SetOffline(true);
            
        if (!_esp32)
        {
            _description.Text = Localization.Current.bridge_update_rebooting;
            CoreService.Current.SendRebootCommand();
        }
        else
        {
            _description.Text = "Your Bluetooth Bridge is currently installing firmware. This may take up to 3 minutes. Please wait until the process is complete, then connect to it manually.";
            // On Android with bridge firmware at least 5.14.0 the connection is left open;
            // otherwise Disconnect is called.
            bool gte_5_14_0 = SystemInfo.Current.IsAndroid && BridgeData.Current.CheckFirmwareVersion_5_14_0();
            if (gte_5_14_0)
            {
                // Do not call 'Disconnect()' prior the Android BLE rebooting to new firmware.
                // Bridge will keep BLE connection active to allow BLE Service reabsorption after Android app restart.
            }
            else
            {
                BridgeService.Current.Disconnect(true, "reboot");
            }
        }
            
        // The first tick fires at once and the rest follow every 1000 ms.
        _ = _timer.Change(0, 1000);
        SelmerelDeviceDisplay.KeepScreenOn = true;
            
        // This default means any close except the 240-tick timeout reports Cancel.
        PopupResult = PopupResult.Cancel;
    }
        
    protected override void OnDisappearing()
    {
        Logger.Info(TAG, "");
            
        // Stops further ticks before disposing.
        _timer.Change(Timeout.Infinite, Timeout.Infinite);
        _timer.Dispose();
        _timer = null;
        SelmerelDeviceDisplay.KeepScreenOn = SelmerelPref.screen_keepalive;
            
        base.OnDisappearing();
    }

    void TimeoutTimerHandler(object? status)
    {
        Logger.Info(TAG, "");
        // Timer callbacks run on a thread-pool thread, so the UI work is posted to the main
        // thread.
        MainThread.BeginInvokeOnMainThread(OnTimer);
    }
                
    void CloseHandler(object sender, EventArgs e)
    {
        Logger.Info(TAG, "");
        CloseWithResult(PopupResult.Cancel);
    }
        
    void OnTimer()
    {
        Logger.Info(TAG, "");
        // The counter is shown before it is raised. The first tick shows 0, and the 45th tick,
        // about 44 s in, shows 44 and raises the counter to 45.
        _info.Text = $"Waiting {_counter} seconds...";
        ++_counter;
            
        // ESP32 bridges only count; the popup waits for the user's button.
        if (_esp32)
            return;
            
        // The service leaves offline mode and reconnects, but the popup stays open.
        if (_counter == 45)
        {
            BridgeService.Current.SetOffline(false);
            BridgeService.Current.Reconnect();
            return;
        }
            
        // At 240, about four minutes, closing with OK makes Run report PowerCycleTimeout.
        if (_counter == 240)
        {
            CloseWithResult(PopupResult.OK);
        }
    }

    void CloseWithResult(PopupResult pr)
    {
        Logger.Info(TAG, $"pr:{pr}");
            
        PopupResult = pr;
        SelmerelNavigation.Current.ClosePopup(this);
    }
}
