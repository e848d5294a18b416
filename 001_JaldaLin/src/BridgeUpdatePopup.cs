/*
 * A modal popup that runs a firmware upload and shows its progress. Appearing starts
 * BridgeUpdater.Current with the popup as its IBridgeUpdateListener. Each listener callback is
 * posted to the main thread to update the labels, and OnFinish stores the result and closes the
 * popup, after which the caller reads UpdateResult. Disappearing stops the updater and restores
 * the user's keep-screen-on preference.
 */
namespace JaldaLin;

public class BridgeUpdatePopup : SelmerelPopup, IBridgeUpdateListener
{
    const string TAG = "BridgeUpdate/BridgeUpdatePopup";
        
    readonly ProductFirmware _firmware;

    readonly Label _progress;
    readonly Button _cancel;
        
    /// <summary>
    /// Stays at its default unless OnFinish arrives before the popup closes.
    /// </summary>
    public BridgeUpdateResult UpdateResult { get; private set; }
        
    BridgeUpdater Updater => BridgeUpdater.Current;
        
    public BridgeUpdatePopup(ProductFirmware firmware)
    {
        Logger.Info(TAG, "");
            
        _firmware = firmware;
            
        Title = Localization.Current.bridge_update_header;
        // Four auto-height rows hold the spinner, the description, the live progress text and the
        // from/to version line.
        var grid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
            }
        };
        {
            var progress = new ActivityIndicator
            {
                Color = Colors.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsRunning = true,
            };
            grid.Children_Add(progress, 0, 0);

            MyLabel info = 
                new MyLabel
                {
                    Text = Localization.Current.bridge_update_desc
                };
            grid.Children_Add(info, 0, 1);
                
            _progress = new MyLabel();
            grid.Children_Add(_progress, 0, 2);
                
            var v1 = CoreService.Current.FirmwareVersion;
            var v2 = _firmware.Version;
            var vinfo = $"{Localization.Current.general_from} {v1} {Localization.Current.general_to} {v2}";
            var versions = new MyLabel
            {
                Text = vinfo,
            };
            grid.Children_Add(versions, 0, 3);
        }
            
        Content = grid;

        // Cancel asks for confirmation before calling Updater.Cancel, and it is hidden while
        // memory is being prepared.
        _cancel = AddButton(Localization.Current.general_cancel, CancelHandler);
    }

    protected override void OnAppearing()
    {
        Logger.Info(TAG, "");
        
        base.OnAppearing();
        SelmerelDeviceDisplay.KeepScreenOn = true;

        Updater.Start(this, _firmware);
    }
        
    protected override void OnDisappearing()
    {
        Logger.Info(TAG, "");
        // Runs on every close, including the close that follows OnFinish.
        Updater.Stop();
        SelmerelDeviceDisplay.KeepScreenOn = SelmerelPref.screen_keepalive;
        base.OnDisappearing();
    }

    async void FlashFormatHandler(object sender, EventArgs e)
    {
        Logger.Info(TAG, "");
            
        // Only a confirmed dialog reaches DebugFlashFormat.
        bool dlg = await SelmerelNavigation.Current.DisplayConfirmationAlert();
        if (!dlg)
            return;
            
        Updater.DebugFlashFormat();
    }
        
    async void CancelHandler(object sender, EventArgs e)
    {
        Logger.Info(TAG, "");
            
        bool dlg = await SelmerelNavigation.Current.DisplayConfirmationAlert(Localization.Current.bridge_update_break_message);
        if (!dlg)
            return;
            
        Updater.Cancel();
    }
        
    void IBridgeUpdateListener.OnProgress(int progress, int size, string info)
    {
        Logger.Info(TAG, $"progress:{progress}, size:{size}, info:{info}");
        // Callbacks can arrive off the UI thread, so label changes are posted to the main thread.
        MainThread.BeginInvokeOnMainThread(() => OnProgressUI(progress, size, info));
    }
        
    void OnProgressUI(int progress, int size, string info)
    {
        // For progress 2048 and size 8192 this reads "2048 <of> 8192 bytes <transmitted>.". A
        // non-empty info adds a leading line break and puts info on its own line.
        string str = $"{progress} {Localization.Current.general_of} {size} bytes {Localization.Current.box_update_transmitted}.";
        if (!string.IsNullOrEmpty(info))
        {
            str = "\n" + str + "\n" + info;
        }
            
        _progress.Text = str;
            
        // Shows Cancel again once byte transfer reports progress after OnFormatting hid it.
        if (!_cancel.IsVisible)
            _cancel.IsVisible = true;
    }

    void IBridgeUpdateListener.OnFormatting(int progress)
    {
        Logger.Info(TAG, $"progress:{progress}");
        // Clamped so that a report of 100 or 105 displays as 99%.
        if (progress > 99)
            progress = 99;
        MainThread.BeginInvokeOnMainThread(() =>
        {
            _progress.Text = $"Preparing memory {progress}% ...";
            _cancel.IsVisible = false;
        });
    }
        
    void IBridgeUpdateListener.OnFinish(BridgeUpdateResult result)
    {
        Logger.Info(TAG, $"result:{result}");
        MainThread.BeginInvokeOnMainThread(() => OnFinishUI(result));
    }
        
    void OnFinishUI(BridgeUpdateResult result)
    {
        Logger.Info(TAG, $"result:{result}");
        // The result is stored before closing so the caller can read it once the popup is gone.
        UpdateResult = result;
        PopupResult = PopupResult.OK;
            
        SelmerelNavigation.Current.ClosePopup(this);
    }

    class MyLabel : SelmerelLabel
    {
        public MyLabel()
        {
            LineBreakMode = LineBreakMode.WordWrap;
            VerticalTextAlignment = TextAlignment.Center;
            HorizontalTextAlignment = TextAlignment.Start;
        }
    }
}
