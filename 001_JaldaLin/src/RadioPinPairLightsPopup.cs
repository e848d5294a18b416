/*
 * Walks the user through pairing lights. OK replaces the buttons with Done, sends PAIR_WITH_LAMPS
 * with the stored radio pin, reveals the progress bar and starts a one-second timer. Done or the
 * 30th tick closes the popup with OK, and Cancel closes it with Cancel. The timer is created idle
 * in the constructor and disposed when the popup disappears.
 */
namespace JaldaLin;

public class RadioPinPairLightsPopup : SelmerelPopup
{
    private readonly ProgressBar _progress;
    private System.Threading.Timer? _timer;
    private int _counter;
    
    public RadioPinPairLightsPopup()
    {
        Title = Localization.Current.sidebar_lights_pair_title;

        StackLayout stackLayout = new StackLayout
        {
            Padding = 10,
            Spacing = 0
        };

        var label = new SelmerelLabel
        {
            LineBreakMode = LineBreakMode.WordWrap,
            HorizontalTextAlignment = TextAlignment.Center,
            Text = Localization.Current.sidebar_lights_pair_message
        };
        stackLayout.Children.Add(label);

        _progress = new ProgressBar
        {
            Opacity         = 0,
            Margin          = new Thickness(0, 15, 0, 0)
        };
        // The bar starts invisible at opacity 0 and is shown only once pairing begins.
        stackLayout.Children.Add(_progress);

        Content = stackLayout;

        AddButton(Localization.Current.general_cancel, CancelHandler);
        AddButton(Localization.Current.general_ok, OkHandler);
        
        // Created without a due time, so no tick fires until OkHandler calls Change.
        _timer = new System.Threading.Timer(TimeoutTimerHandler);
    }

    protected override void OnDisappearing()
    {
        _timer!.Stop();
        _timer.Dispose();
        _timer = null;
        
        base.OnDisappearing();
    }

    private void CancelHandler(object sender, EventArgs e)
    {
        this.PopupResult = PopupResult.Cancel;
        SelmerelNavigation.Current.ClosePopup(this);
    }

    private void OkHandler(object sender, EventArgs e)
    {
        // Removing OK means pairing can be started only once per popup.
        ClearButtons();
        AddButton(Localization.Current.general_done, DoneHandler);
        
        CoreService.Current.StopTransmit();
        
        BoxCommand command = new BoxCommand{IsNoTargetCommand = true};
        command.AddParam(BoxCommandParam.PAIR_WITH_LAMPS, SelmerelPref.sp_radiopin);
        CoreService.Current.SendCommand(command);

        _progress.Opacity = 1;

        _counter = 0;
        // A due time of 0 makes the first tick fire at once; later ticks follow every 1000 ms.
        _timer!.Change(0, 1000);
    }

    private void DoneHandler(object sender, EventArgs e)
    {
        CloseMe();
    }

    private void TimeoutTimerHandler(object? status)
    {
        // Timer callbacks run off the UI thread, so the handler is marshalled to the main thread
        // before it touches the progress bar.
        MainThread.BeginInvokeOnMainThread(OnTimer);
    }
    
    private void OnTimer()
    {
        _counter++;
    
        // show progressbar
        _progress.Progress = _counter / 30.0f;
    
        // on timeout close the popup
        if (_counter == 30)
        {
            CloseMe();
        }
    }

    private void CloseMe()
    {
        // Timeout and Done both report OK, so a caller cannot tell them apart.
        this.PopupResult = PopupResult.OK;
        SelmerelNavigation.Current.ClosePopup(this);
    }
}
