/*
 * Popup that lets the user choose which parts of the lights to reset (settings, CRMX pairing,
 * Bluetooth) and broadcasts a matching reset command while it is open. The switches start from
 * SelmerelPref. The command is sent when the popup appears and again on every switch toggle. Each
 * send first stops the current transmission and rearms a one-shot timer that stops transmitting
 * one minute later. Done stores the three choices back in SelmerelPref, stops transmitting and
 * disposes the timer before closing.
 */
using System;
using System.Threading;

namespace JaldaLin {
    
    public class SidebarResetLightsPopup : SelmerelPopup {
        /// <summary>
        /// Log tag for the Logger.Info call in SendCommand.
        /// </summary>
        const string TAG = "FirmwareBroadcast/" + nameof(SidebarResetLightsPopup);

        /// <summary>
        /// One-shot timer that stops transmission 60 s after the most recent send. It is replaced
        /// on each send and disposed on Done.
        /// </summary>
        Timer               _resetTimer;
        readonly SwitchButton _settingsSwitch;
        readonly SwitchButton _crmxSwitch;
        readonly SwitchButton _bluetoothSwitch;

        public SidebarResetLightsPopup() {
            Title = Localization.Current.reset_lights_headline;

            // Components

            var grid = new Grid {
                RowSpacing = 10,
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = SelmerelSizes.StandardHeight },
                    new RowDefinition { Height = SelmerelSizes.StandardHeight },
                    new RowDefinition { Height = SelmerelSizes.StandardHeight },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var descriptionLabel = new SelmerelLabel {
                Text = Localization.Current.reset_lights_desc
            };

            var settingsLabel = new SelmerelLabel {
                Text = Localization.Current.reset_lights_reset_settings
            };
            
            _settingsSwitch = new(Localization.Current.general_no, Localization.Current.general_yes)
                                 { IsToggled = SelmerelPref.reset_lights };
            _settingsSwitch.Toggled += SwitchToggledHandler;

            var crmxLabel = new SelmerelLabel {
                Text = Localization.Current.reset_lights_crmx_unpair
            };
            
            _crmxSwitch = new(Localization.Current.general_no, Localization.Current.general_yes)
                             { IsToggled = SelmerelPref.reset_crmx };
            _crmxSwitch.Toggled += SwitchToggledHandler;
            
            var bluetoothLabel = new SelmerelLabel {
                Text = "Bluetooth"
            };
            
            _bluetoothSwitch = new(Localization.Current.general_no, Localization.Current.general_yes)
                                  { IsToggled = SelmerelPref.reset_bluetooth };
            _bluetoothSwitch.Toggled += SwitchToggledHandler;
            
            var instructionLabel = new SelmerelLabel {
                Text = Localization.Current.reset_lights_instruction
            };

            // Layout

            grid.Children_Add(descriptionLabel, 0, 0);
            
            grid.Children_Add(settingsLabel, 0, 1);
            grid.Children_Add(_settingsSwitch, 1, 1);
            
            grid.Children_Add(crmxLabel, 0, 2);
            grid.Children_Add(_crmxSwitch, 1, 2);
            
            grid.Children_Add(bluetoothLabel, 0, 3);
            grid.Children_Add(_bluetoothSwitch, 1, 3);
            
            grid.Children_Add(instructionLabel, 0, 4);

            Grid.SetColumnSpan(descriptionLabel, 2);
            Grid.SetColumnSpan(instructionLabel, 2);

            Content = grid;

            AddButton(Localization.Current.general_done, DoneHandler);
        }

        void DoneHandler(object sender, EventArgs e) {
            SelmerelPref.reset_lights     = _settingsSwitch.IsToggled;
            SelmerelPref.reset_crmx       = _crmxSwitch.IsToggled;
            SelmerelPref.reset_bluetooth = _bluetoothSwitch.IsToggled;

            // Stops the broadcast at once instead of waiting for the timer. Disposing the timer
            // afterwards keeps its pending callback from running later.
            CoreService.Current.StopTransmit();

            _resetTimer?.Dispose();

            SelmerelNavigation.Current.ClosePopup(this);
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            // The command goes out as soon as the popup is shown, using the switch states loaded
            // from preferences.
            SendCommand();
        }

        void SendCommand() {
            var command = new BoxCommand();

            Logger.Info(TAG, $"ResetSettingsLights={_settingsSwitch.IsToggled}, UnpairLights={_crmxSwitch.IsToggled}, ResetBluetooth= {_bluetoothSwitch.IsToggled}");

            var target = GetResetType();
            // With no switch on, GetResetType returns null and the command gets no target. It is
            // then not sent below.
            if (target != null)
                command.AddTarget(TargetFactory.Create(target.Value, 0));
            
            command.AddParam(1000);

            // Ends the broadcast from any earlier send first. When all switches are off nothing
            // new is sent, so turning the last switch off just stops transmitting.
            CoreService.Current.StopTransmit();
            if (_settingsSwitch.IsToggled || _crmxSwitch.IsToggled || _bluetoothSwitch.IsToggled)
                CoreService.Current.SendCommand(command);

            // Only a settings reset schedules the automatic layer broadcast start one minute
            // later.
            if (_settingsSwitch.IsToggled)
                LayersBroadcastStarter.StartAutomaticAfterOneMinute();

            _resetTimer?.Dispose();
            // A dueTime of 60000 ms with period Timeout.Infinite fires once. The callback runs on
            // a thread-pool thread.
            _resetTimer = new Timer(_ => CoreService.Current.StopTransmit(), null, 60000, Timeout.Infinite);
        }

        /// <summary>
        /// Maps the three switches to a reset target, with one value per combination of switches
        /// that are on. For example, settings plus Bluetooth gives
        /// RemoteFactoryResetBluetoothSettings_12, settings alone gives
        /// RemoteFactoryResetSettings_8, and no switch gives null. The single-flag branches are
        /// reached only after every mixed case has been ruled out, so each one means exactly that
        /// switch alone is on.
        /// </summary>
        TargetTypes? GetResetType() {
            TargetTypes? result = null;

            var resetSettingsLights = _settingsSwitch.IsToggled;
            var unpairLights        = _crmxSwitch.IsToggled;
            var resetBluetooth      = _bluetoothSwitch.IsToggled;

            if (resetSettingsLights && unpairLights && resetBluetooth)
                result = TargetTypes.RemoteFactoryResetBluetoothSetttingsCrmx_13;
            else if (resetSettingsLights && !unpairLights && resetBluetooth)
                result = TargetTypes.RemoteFactoryResetBluetoothSettings_12;
            else if (!resetSettingsLights && unpairLights && resetBluetooth)
                result = TargetTypes.RemoteFactoryResetBluetoothCrmx_11;
            else if (resetSettingsLights && unpairLights && !resetBluetooth)
                result = TargetTypes.RemoteFactoryResetSettingsCrmx_7;
            else if (resetSettingsLights)
                result = TargetTypes.RemoteFactoryResetSettings_8;
            else if (unpairLights)
                result = TargetTypes.RemoteFactoryResetCrmx_9;
            else if (resetBluetooth)
                result = TargetTypes.RemoteFactoryResetBluetooth_10;

            return result;
        }

        void SwitchToggledHandler(object sender, EventArgs e) {
            // Each toggle resends at once, so the lights get the new combination before Done is
            // pressed. The choice is saved to preferences only in DoneHandler.
            SendCommand();
        }
    }
}
