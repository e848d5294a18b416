/*
 * Builds a page that sends a command to change a light's name, guarded by an old master PIN and a
 * confirmed new one, and keeps resending while the user edits. Pressing send toggles a sending
 * state that locks the PIN fields. Each later change to the name or to the barcode switches queues
 * another send through a throttler, whose callback reads the current field values and hands them
 * to OnBoardLightsHelper. While sending with barcode scanning on, a camera view covers the PIN
 * rows, and each scanned code is merged into the name at its start or end.
 */
using System.Diagnostics;

namespace JaldaLin.Pages;

public static class OnBoardLightsHelper
{
    public static void Send()
    {
        // Each call uses the next name (test1, test2 and so on) with fixed PINs.
        var name = $"test{_index++}";
        Send(234567, 123456, name);
    }
    
    public static void Send(int oldPin, int newPin, string name)
    {
        var encodedName = LightNameHelper.EncodeLightName(name);

        // Both PINs become 8 lowercase hex digits ahead of the encoded name: 234567 gives 00039447
        // and 123456 gives 0001e240.
        var payload = $"{oldPin:x8}{newPin:x8}{encodedName}";

        var cmd = new BoxCommand();
        cmd.AddParam(BoxCommandParam.CHANGE_LIGHT_NAME, payload);
        cmd.AddTarget(TargetFactory.Create(TargetTypes.Box, 0));

        // Any transmission already running is stopped before the new command is sent.
        CoreService.Current.StopTransmit(true, 1500);
        CoreService.Current.SendCommand(cmd, true, 1500);
    }

    public static void Stop()
    {
        CoreService.Current.StopTransmit(true, 0);
    }
    
    public static int _index = 1;
}

public class OnBoardLightsPage : SelmerelPage
{
    private readonly Grid _grid;
    private ContentView _container;
    private readonly MasterPinEntry _oldMasterPin;
    private readonly MasterPinEntry _newMasterPin;
    private readonly MasterPinEntry _newMasterPinConfirm;
    private readonly SelmerelLabel _nameLabel;
    private readonly LightNameEntry _name;
    private readonly SwitchButton _scanBarcode;
    private readonly SwitchButton _scanPrefix;
    private readonly SelmerelButton _sendButton;
    private readonly SelmerelLabel _info;
    private readonly SelmerelLabel _dev;
    
    public OnBoardLightsPage()
    {
        Title = Localization.Current.todo_onboard_lights;
        _grid = new Grid();
        _grid.RowSpacing = 10;
        _grid.Margin = new Thickness(10, 5);
        
        // The fifteen rows match the fifteen elements added below, which AddElement places one per
        // row.
        for(var i = 0; i < 15; i++)
            _grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

        int? nullableZero = null;

        AddElement(Localization.Current.todo_old_masterpin);
        _oldMasterPin = new MasterPinEntry(nullableZero);
        _oldMasterPin.TextChanged += PinTextChangedHandler;
        _oldMasterPin.Unfocused += PinUnfocusedHandler;
        AddElement(_oldMasterPin);

        AddElement(Localization.Current.todo_new_masterpin);
        _newMasterPin = new MasterPinEntry(nullableZero);
        _newMasterPin.TextChanged += PinTextChangedHandler;
        _newMasterPin.Unfocused += PinUnfocusedHandler;
        AddElement(_newMasterPin);

        AddElement(Localization.Current.todo_confirm_new_masterpin);
        _newMasterPinConfirm = new MasterPinEntry(nullableZero);
        _newMasterPinConfirm.TextChanged += PinTextChangedHandler;
        _newMasterPinConfirm.Unfocused += PinUnfocusedHandler;
        AddElement(_newMasterPinConfirm);

        _container = new ContentView()
        {
            BackgroundColor = Colors.Blue.WithAlpha(0.8f),
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            IsVisible = false
        };
        _grid.Children.Add(_container);
        // The overlay is added after the six PIN labels and entries. It starts in row 0 and spans
        // those six rows, so the scan view covers the PIN section while scanning.
        Grid.SetRowSpan(_container, _elementIndex);
        
        _nameLabel = AddElement("- - -");
        _name = new LightNameEntry();
        _name.TextChanged += NameTextChangedHandler;
        AddElement(_name);
        
        AddElement(Localization.Current.todo_scan_barcode);
        _scanBarcode = new SwitchButton();
        _scanBarcode.Toggled += ScanBarcodeToggledHandler;
        AddElement(_scanBarcode);

        AddElement(Localization.Current.todo_barcode);
        _scanPrefix = new SwitchButton(Localization.Current.todo_prefix, Localization.Current.todo_suffix);
        _scanPrefix.Toggled += ScanPrefixToggledHandler;
        AddElement(_scanPrefix);

        _sendButton  = new SelmerelButton(false);
        _sendButton.Clicked += SendButtonClickedHandler;
        AddElement(_sendButton);

        _info = new SelmerelLabel();
        AddElement(_info);
        
        _dev = new SelmerelLabel();
        AddElement(_dev);
        
        SetScrollContent(_grid);
        
        _throttler = new SendThrottler(this);
    }

    private readonly SendThrottler _throttler;
    
    protected override void OnAppearing()
    {
        base.OnAppearing();
        UpdateView();
        // OnDisappearing leaves _isSending set, so a page left while sending resumes transmitting
        // here.
        Resend();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        StopScan();
        if (_isSending)
            Stop();
    }

    int _elementIndex = 0;
    private SelmerelLabel AddElement(string text)
    {
        var label = new SelmerelLabel()
        {
            Text = text,
            Margin = new Thickness(0, 10, 0, 0)
        };
        AddElement(label);
        return label;
    }

    private void AddElement(View view)
    {
        _grid.Children_Add(view, 0, _elementIndex++);
    }
    
    private void PinTextChangedHandler(object sender, TextChangedEventArgs e)
    {
        UpdateView();
    }
    
    private void PinUnfocusedHandler(object sender, FocusEventArgs e)
    {
        UpdateView();
    }

    /// <summary>
    /// The camera runs only while sending with the barcode switch on; UpdateView uses this to start
    /// or stop it.
    /// </summary>
    private bool IsScanning => _isSending && _scanBarcode.IsToggled;

    void ScanBarcodeToggledHandler(object sender, EventArgs e)
    {
        UpdateView();
    }

    void ScanPrefixToggledHandler(object sender, EventArgs e)
    {
        UpdateView();
        // Reapplying the remembered barcode part moves it to the side the switch now selects.
        if (IsScanning && !string.IsNullOrEmpty(_lastBarcode))
            SetBarcode(_lastBarcode);
        Resend();
    }
    
    private void NameTextChangedHandler(object sender, TextChangedEventArgs e)
    {
        Resend();
    }

    private bool _isSending;
    
    void SendButtonClickedHandler(object sender, EventArgs e)
    {
        _isSending = !_isSending;
        UpdateView();
        if (_isSending) Send();
        else Stop();
    }
    
    void UpdateView()
    {
        if (IsScanning) StartScan();
        else StopScan();
        
        // Send is enabled only when all three PINs are filled and the new PIN equals its
        // confirmation. While sending, the PIN fields are disabled, so these values cannot change
        // mid-transmission.
        var ok = !string.IsNullOrEmpty(_oldMasterPin.Text) && !string.IsNullOrEmpty(_newMasterPin.Text) && !string.IsNullOrEmpty(_newMasterPinConfirm.Text);
        if (ok)
            ok = _newMasterPin.Text.Equals(_newMasterPinConfirm.Text);
        _sendButton.IsEnabled = ok;
        _oldMasterPin.IsEnabled = _newMasterPin.IsEnabled = _newMasterPinConfirm.IsEnabled = !_isSending;
        _nameLabel.Text = _isSending ? Localization.Current.todo_name_currently_sent : Localization.Current.todo_set_and_lock_name;
        _sendButton.Text = _isSending ? Localization.Current.general_done : Localization.Current.general_send;
        _info.Text = _isSending ? Localization.Current.dmx_settings_sending_1 + "\n" + Localization.Current.dmx_settings_sending_2 : Localization.Current.dmx_settings_send_instuction;
    }

    private ScanViewMAUI? _scan;

    async void StartScan()
    {
        // While a scan view exists no new one is made; StopScan must clear it first.
        if (_scan != null) return;
        var status = await CheckAndRequestCameraPermission();
        if (status != PermissionStatus.Granted)
        {
            // Notify user permission was denied
            await SelmerelNavigation.Current.DisplayAlert("Camera access is not granted");
            return;
        }
        _scan = new ScanViewMAUI
        {
        };
        _scan.Scanned += ScanScannedHandler;
        _container.Content = _scan;
        _container.IsVisible = true;
    }

    void StopScan()
    {
        if(_scan == null) return;
        _container.IsVisible = false;
        _container.Content = null;
        _scan.Dispose();
        _scan = null;
    }
    
    private async Task<PermissionStatus> CheckAndRequestCameraPermission()
    {
        var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
        if (status == PermissionStatus.Granted)
            return status;

        // On iOS a denied permission is returned as it is, without asking again.
        if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            // Prompt the user to turn on in settings
            // On iOS you can only do this once, too
            return status;

        status = await Permissions.RequestAsync<Permissions.Camera>();
        return status;
    }

    private void ScanScannedHandler(string barcode)
    {
        Beeper.Beep();
        SetBarcode(barcode);
    }

    private string? _lastBarcode;
    void SetBarcode(string barcode)
    {
        try
        {
            // Remove any CONTROL characters
            // https://theasciicode.com.ar/ascii-control-characters/group-separator-ascii-code-29.html
            barcode = System.Text.RegularExpressions.Regex.Replace(barcode, @"[^\u001F-\u007F]", string.Empty);
            var current = _name.Text;
            // Every occurrence of the previously inserted barcode part is removed, so a new scan
            // replaces the old one instead of piling up.
            if(!string.IsNullOrEmpty(_lastBarcode))
                current = current.Replace(_lastBarcode, "").Trim();
            if(_scanPrefix.IsToggled)
                current = current + " " + barcode;
            else
                current = barcode + " " + current;
            current = current.Trim();
            // Truncation keeps the user's own text and may cut the barcode: appended at the end it
            // loses its tail, and prepended it loses its head. For example, with MaxLength 8, the
            // name Lamp and the barcode ABC123 appended give Lamp ABC, and KeptBarcode then
            // returns ABC.
            if (current.Length > _name.MaxLength)
            {
                if(_scanPrefix.IsToggled)
                    current = current.Substring(0, _name.MaxLength);
                else
                    current = current.Substring(current.Length - _name.MaxLength, _name.MaxLength);
            }
                
            _name.Text = current;
            // The part of the cleaned barcode left in the name is kept so the next scan or switch
            // flip can find and remove it.
            _lastBarcode = KeptBarcode(current, barcode, _scanPrefix.IsToggled);

            Resend();
        }
        catch (Exception)
        {
            // Any exception breaks into the debugger and goes no further.
            Debugger.Break();
        }
    }

    private static string KeptBarcode(string current, string barcode, bool atEnd)
    {
        // Tries the longest piece first. When atEnd, it looks for a prefix of the barcode that
        // ends the name; otherwise, a suffix that starts it. An empty result means nothing was
        // kept, and the next SetBarcode then removes nothing.
        for (var k = barcode.Length; k > 0; k--)
        {
            var part = atEnd ? barcode.Substring(0, k) : barcode.Substring(barcode.Length - k);
            if (atEnd ? current.EndsWith(part) : current.StartsWith(part))
                return part;
        }
        return "";
    }

    void Resend()
    {
        if (_isSending)
            Send();
    }
    
    void Send()
    {
        // Each PIN entry's OnCompleted runs before the send is queued and before SendThrottled
        // reads their Value.
        _oldMasterPin.OnCompleted();
        _newMasterPin.OnCompleted();
        _newMasterPinConfirm.OnCompleted();
        _throttler.Send();
    }
    
    private void SendThrottled()
    {
        var oldPin = _oldMasterPin.Value;
        var newPin = _newMasterPin.Value;
        var n = _name.Text ?? "";

        // A missing PIN aborts the send and shows the reason in the developer label instead.
        if (oldPin == null || newPin == null)
        {
            DevInfo($"[send failed: oldPin is null or newPin is null]");
            return;
        }

        DevInfo($"[sending: oldPin:{oldPin.Value}, newPin:{newPin.Value}], name:'{n}']");
        OnBoardLightsHelper.Send(oldPin.Value, newPin.Value, n);
    }

    void Stop()
    {
        _throttler.Stop();
        OnBoardLightsHelper.Stop();
        DevInfo($"[stopped]");
    }
    
    void DevInfo(string info)
    {
        // The label update is marshalled onto the main thread, so DevInfo can be called from
        // whichever thread runs SendThrottled.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            _dev.Text = info;
        });
    }

    private class SendThrottler : GenericThrottler
    {
        private readonly OnBoardLightsPage _parent;
        /// <summary>
        /// The base class is given 300, and its OnSend hook is what finally calls SendThrottled.
        /// </summary>
        public SendThrottler(OnBoardLightsPage parent) : base(300)
        {
            _parent = parent;
        }

        public void Send() => QueueSend();

        protected override void OnSend()
        {
            _parent.SendThrottled();
        }
    }
}
