/*
 * Shows a popup that asks for a master PIN and, once confirmed, keeps broadcasting a master reset
 * command carrying that PIN. `OnConfirm` parses the entry and replaces the entry and buttons with
 * a progress text and a single OK button. It then starts two timers: one resends the command every
 * second, the other stops both after `MASTER_RESET_RENEW_INTERVAL` milliseconds. OK sends once
 * more and closes the popup. Disappearing disposes the timers and stops transmitting.
 */
using Microsoft.Maui.Controls;
using System;
using System.Threading;
using Microsoft.Maui.Storage;

namespace JaldaLin;

public class SidebarMasterResetLightsEntryPopup : BaseEntryPopup
{
    private const string TAG = nameof(SidebarMasterResetLightsEntryPopup);

    /// <summary>
    /// Timer due time in milliseconds, about 179.5 seconds.
    /// </summary>
    private const int MASTER_RESET_RENEW_INTERVAL = 179500;

    private Timer _resetMasterPinTimer;
    private Timer _disposableTimer;
    private readonly MasterPinEntry _pin;
    private int _pinValue;

    public SidebarMasterResetLightsEntryPopup() : base(true)
    {
        Logger.Info(TAG, "");
        Title = Localization.Current.sidebar_master_reset_lights_title;
        Description = Localization.Current.sidebar_master_reset_lights_message;

        AddLabel(Localization.Current.lights_enter_master_pin);
        _pin = AddEntry(new MasterPinEntry());
        _pin.TextChanged += PinTextChangedHandler;
        _pin.Unfocused += PinOnUnfocused;
        // Runs the check once at construction, so confirm starts disabled while the entry is
        // empty.
        PinTextChangedHandler(null, null);
    }

    void PinTextChangedHandler(object sender, TextChangedEventArgs e)
    {
        UpdateView();
    }

    private void PinOnUnfocused(object sender, FocusEventArgs e)
    {
        UpdateView();
    }

    private void UpdateView()
    {
        // Confirm is enabled for any non-empty text; whether it is a valid PIN is only checked in
        // `OnConfirm`.
        var customColorStringValid = !String.IsNullOrEmpty(_pin.Text);
        _confirm.IsEnabled = customColorStringValid;
    }

    protected override void OnConfirm()
    {
        Logger.Info(TAG, "");
        _pin.OnCompleted();
        EndEditing();

        // When the entry holds no parsable value, the popup stays in its entry state.
        if (!_pin.Value.HasValue)
            return;

        _pinValue = _pin.Value.Value;

        Description = $"{Localization.Current.lights_enter_master_pin}: {_pinValue}"
                      + Environment.NewLine + Environment.NewLine 
                      + Localization.Current.sidebar_master_reset_lights_progress_message;

        // The entry state is torn down only after a PIN was read, leaving the OK button as the
        // only action.
        ClearEntries();
        ClearButtons();

        AddButton(Localization.Current.general_ok, DoneHandler);

        // Disposes timers from an earlier confirm before new ones are created, so only one resend
        // loop runs.
        DisposeTimeOutAction();
        StartMasterResetTimer();
    }

    private void DoneHandler(object sender, EventArgs e)
    {
        Logger.Info(TAG, "");

        SendMasterReset();

        // Closing triggers `OnDisappearing`, which stops the timers and transmission.
        PopupResult = PopupResult.OK;
        SelmerelNavigation.Current.ClosePopup(this);
    }

    protected override void OnDisappearing()
    {
        Logger.Info(TAG, "");

        base.OnDisappearing();

        DisposeTimeOutAction();
        // Runs however the popup closes, so the resend timers and transmission end with it.
        CoreService.Current.StopTransmit();
    }

    private void SendMasterReset()
    {
        Logger.Info(TAG, "");

        var command = new BoxCommand
        {
            IsNoTargetCommand = true
        };

        // The PIN is sent as eight uppercase hex digits, e.g. 1234 becomes "000004D2".
        command.AddParam(610, $"{_pinValue:X8}");
        CoreService.Current.SendCommand(command);
    }

    private void StartMasterResetTimer()
    {
        Logger.Info(TAG, "");

        // A one-shot timer that fires once after the interval and ends the resend loop.
        _disposableTimer = new Timer(state =>
        {
            DisposeTimeOutAction();
        }, null, MASTER_RESET_RENEW_INTERVAL, Timeout.Infinite);

        // Due time 0 sends at once, then every 1000 ms; the callbacks run on thread-pool threads.
        _resetMasterPinTimer = new Timer(state =>
        {
            SendMasterReset();
        }, null, 0, 1000);
    }

    private void DisposeTimeOutAction()
    {
        Logger.Info(TAG, "");

        // Null-conditional calls let this run before any timer exists, e.g. from `OnDisappearing`
        // without a confirm.
        _resetMasterPinTimer?.Stop();
        _resetMasterPinTimer?.Dispose();
        _disposableTimer?.Dispose();
    }
}
