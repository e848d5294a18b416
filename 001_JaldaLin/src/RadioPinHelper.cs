/*
 * Reacts to the bridge reporting a duplicated radio pin and runs the flows that change the radio
 * pin or pair lights. A static _state flag set makes sure only one duplicate-pin popup is shown at
 * a time and stops further popups after the user chooses Ignore, until OnStart clears that choice.
 * ShowRadioPinPopup asks for a new pin and, if the pin changed, either moves the paired lights to
 * it or deletes them. It then stores the pin and, when a bridge is connected, sends the pin and
 * starts discovery. The AckReceiver is stopped during these flows and started again afterwards.
 */
using System.Diagnostics;
using static JaldaLin.Messages;

namespace JaldaLin;

public static class RadioPinHelper
{
    private const string TAG = "CoreService/RadioPinHelper";
    
    [Flags]
    private enum State
    {
        None    = 0,
        Ignore  = 1,
        Busy    = 2
    }
    
    /// <summary>
    /// This state is shared by OnStart and OnInfoDuplicatedPin, and both always run on the main
    /// thread.
    /// </summary>
    private static State _state;
    
    static RadioPinHelper()
    {
        Logger.Info(TAG);
        
        // we want this to be set every time refreshing C.S
        _state = State.None;
    }
    
    public static void OnStart()
    {
        // Busy is kept here, so a popup that is already open still blocks new ones.
        Logger.Info(TAG, $"_state:{_state}");
        
        // Ignore can only be set for the current C.S session.
        // That is don't skip the informs about the duplicated radio pin until the next time C.S restarts
        
        // unset ignore
        _state &= ~State.Ignore;
    }

    public static void OnInfo(bool bit12)
    {
        Logger.Info(TAG,$"bit12:{bit12}");
        
        // Only a set bit12 triggers the popup, and the handler runs on the main thread because it
        // shows UI.
        if (!bit12)
        {
            return;
        }
        
        MainThread.BeginInvokeOnMainThread(OnInfoDuplicatedPin);
    }
        
    private static async void OnInfoDuplicatedPin()
    {
        Logger.Info(TAG);
        
        // Any set flag blocks the popup: Busy while one is open, and Ignore after the user has
        // chosen to ignore the warning.
        if (_state != State.None)
        {
            return;
        }

        try
        {
            // Busy is set before the first await, so duplicate reports arriving while the popup is
            // open are dropped.
            _state |= State.Busy;
            
            DuplicatedRadioPinPopup popup = new DuplicatedRadioPinPopup();
            var answer = await SelmerelNavigation.Current.ShowPopup(popup);
            // Dismissing the popup without a choice returns here, and the finally block still
            // clears Busy.
            if (answer != PopupResult.OK)
            {
                return;
            }

            DuplicatedRadioPinPopup.Results result = popup.Result;
            Logger.Info(TAG, $"result:{result}");
                    
            if (result == DuplicatedRadioPinPopup.Results.Option1)
            {
                // change
                bool changed = await ShowRadioPinPopup(false);
                Logger.Info(TAG, $"changed:{changed}");
                        
                if (changed)
                {
                    // reload lights
                    SelmerelMessaging.Current.Send(new ReloadData());
                }
            }
            else if (result == DuplicatedRadioPinPopup.Results.Option2)
            {
                // find
                string msg = "In order to find the other BTB, you need a light with built in screen. First, make sure that light is paired to your app (it does not matter if you cannot control it or see it in the list). App will turn off the RF transmitter of your BTB and disconnect now. Wait 15 seconds. Next, go to the lights screen, open INFO and RF LINK. You will see a dBm value that changes while you are walking around. The closer this value is to 0dBm, the closer you are to the other BTB which is using your Radio Pin.";
                await SelmerelNavigation.Current.DisplayAlert(msg);
                        
                // The transmitter is stopped with the disconnect type and given one second before
                // the bridge connection is dropped.
                BoxCommand command = new BoxCommand{IsNoTargetCommand = true};
                command.AddParam(BoxCommandParam.STOP_TRANSMITTER, (int) RadioTXStopType.RADIO_TX_STOP_DISCONNECT);
                CoreService.Current.SendCommand(command);

                await Task.Delay(1000);
                BridgeService.Current.Disconnect(true, "duplicate pin");
            }
            else if (result == DuplicatedRadioPinPopup.Results.Ignore)
            {
                // mark IGNORE
                _state |= State.Ignore;
            }
            else
            {
                Debugger.Break();
            }
        }
        catch (Exception)
        {
            Debugger.Break();
        }
        finally
        {
            // unset busy
            _state &= ~State.Busy;
            
            Logger.Info(TAG, "finnaly");
        }
    }

    private static async Task ShowMoveLightsPopup(int pin)
    {
        Logger.Info(TAG, $"pin:{pin}");
        
        RadioPinMoveLightsPopup popup = new RadioPinMoveLightsPopup(pin);
        await SelmerelNavigation.Current.ShowPopup(popup);
    }

    /// <summary>
    /// Acks are not read while pairing; afterwards the transmit is stopped before the receiver
    /// starts again.
    /// </summary>
    public static async Task ShowPairLightsPopup()
    {
        // stop ack receiver, just one of them should receive acks from lights
        AckReceiver.Current.Stop();

        RadioPinPairLightsPopup popup = new RadioPinPairLightsPopup();
        await SelmerelNavigation.Current.ShowPopup(popup);
        
        CoreService.Current.StopTransmit();
        AckReceiver.Current.Start();
    }

    /// <summary>
    /// Returns true only when a different pin was chosen and applied. A cancelled popup or an
    /// unchanged pin returns false and sends nothing.
    /// </summary>
    public static async Task<bool> ShowRadioPinPopup(bool sidebar = true)
    {
        int pin = SelmerelPref.sp_radiopin;
        int savedPin = pin;

        Logger.Info(TAG, $"sidebar:{sidebar}, pin:{savedPin}");
        
        if (SystemInfo.Current.IsWindows)
        {
            // On Windows the pin is typed into a number field limited to 0 to 9999; other
            // platforms use the four-digit picker popup.
            IntegerValueEntryPopup popup = new IntegerValueEntryPopup(savedPin, min: 0, max: 9999)
            {
                Title = Localization.Current.sidebar_radio_pin
            };
            
            PopupResult result = await SelmerelNavigation.Current.ShowPopup(popup);
            if (result != PopupResult.OK)
            {
                return false;
            }

            pin = popup.Result;
        }
        else
        {
            RadioPinPopup popup = new RadioPinPopup(savedPin, sidebar);
            
            PopupResult result = await SelmerelNavigation.Current.ShowPopup(popup);
            
            if (result != PopupResult.OK)
            {
                return false;
            }

            pin = popup.Pin;
        }
    
        if (savedPin == pin)
        {
            return false;
        }
        
        // stop ack receiver, just one of them should receive acks from lights
        AckReceiver.Current.Stop();
        
        // if there is some light not on the current bridge
        bool moveLights = false;
        bool anyLights = DataService.Instance.GetLightsWithoutCurrentBridge().Count() != 0;
        bool connected = BridgeData.Current.IsConnected;
        bool anyLightsAndConnected = anyLights && connected;
        
        Logger.Info(TAG, $"anyLights:{anyLights}, connected:{connected}, anyLightsAndConnected:{anyLightsAndConnected}");

        // From the sidebar, the user is asked twice, and only when lights exist and a bridge is
        // connected; without both, moveLights stays false and the lights are deleted. Profile
        // flows always keep and move the lights.
        if (sidebar)
        {
            if (anyLightsAndConnected)
            {
                string confirmMessage = LocalizationTodo.TODO("You are changing the RadioPin.\nDo you want to update your paired lights with the new RadioPin?");
                moveLights = await SelmerelNavigation.Current.DisplayConfirmationAlert(confirmMessage);
                if (moveLights)
                {
                    moveLights = await SelmerelNavigation.Current.DisplayConfirmationAlert(Localization.Current.general_confirmation);
                }
            }
        }
        else
        {
            // profile creation or edit
            moveLights = true;
        }
        
        Logger.Info(TAG, $"moveLights:{moveLights}, pin:{pin}");
        
        // The move command goes out before the new pin is stored by SetRadioPin_FromPopup.
        if (moveLights && anyLightsAndConnected)
        {
            await ShowMoveLightsPopup(pin);
        }
    
        CoreService.Current.SetRadioPin_FromPopup(pin);
        BridgeService.Current.UpdateCurrentBridgeRadioPin(pin);

        // Declining the move deletes the lights locally even when no bridge is connected.
        if (!moveLights)
        {
            DataService.Instance.DeleteAllLights();
        }

        // When connected, the order is: send the pin, read acks, delete the lights on the box if
        // they were not moved, stop transmit, restart the receiver, then start discovery.
        if (connected)
        {
            // send radio pin and discovery if the app is connected to the current bridge
        
            CoreService.Current.SendRadioPinCommand();
            await AckReceiver.Current.JustReadAcks();

            if (!moveLights)
            {
                // do not just remove the lights from profiles, they are not connected any more, remove from profile and from app
                DataService.Instance.DeleteAllLights();
                CoreService.Current.SendDeleteAllLightsCommand();
            }
            
            CoreService.Current.StopTransmit();
            AckReceiver.Current.Start();
            CoreService.Current.SendDiscoveryCommand(1);
        }

        if (moveLights && anyLightsAndConnected)
        {
            string laterText = LocalizationTodo.TODO("Your lights should now be on the new pin. If you lost connection to some of your lights already, please pair them now again to the app");
            await SelmerelNavigation.Current.DisplayAlert(laterText);
        }
        
        return true;
    }
}
