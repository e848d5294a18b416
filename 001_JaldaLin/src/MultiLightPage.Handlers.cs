/*
 * Click, toggle and value-change handlers for the multi-light page. Most handlers take two steps:
 * write the new value into each selected light's cache through ForEachLight, then send the
 * matching command to all selected UUIDs through LightCommandSender. Actions that reset, unpair or
 * unbond first ask for confirmation and return early when it is declined. The next UpdateData
 * reads the cache writes back, so the following refresh pass keeps showing the new value.
 */
using Microsoft.Maui.Controls.Shapes;

namespace JaldaLin
{
    public partial class MultiLightPage
    {
        void IdentifyButtonClickedHandler()
        {
            // The selection is flipped first and the new state is then passed on, so the button
            // and the lights' identify state change together.
            _identifyButton.IsSelected = !_identifyButton.IsSelected;
            LightIdentifyHelper.SetIdentifyForLights(SelectedLights, _identifyButton.IsSelected);
        }

        void StandbyButtonClickedHandler()
        {
            // Sends the opposite of the current selection. An unselected button sends 1, stores
            // IsStandby true for every light and then becomes selected; pressing it again sends 0
            // and stores false.
            int standby = _standbyButton.IsSelected ? 0 : 1;
            LightCommandSender.Standby(SelectedUuids, standby);
            foreach (var light in SelectedLights)
            {
                var state = !_standbyButton.IsSelected;
                _cacheStorage[light].IsStandby = state;
                DataService.Instance.UpdateLightStandby(light.Uuid, state);
            }
            _standbyButton.IsSelected = !_standbyButton.IsSelected;
        }

        void PowerButtonClickedHandler()
        {
            // The power button is hidden right away. Every light's cache now says powered on, so
            // the next UpdateControlsImpl shows the standby button in its place.
            LightCommandSender.Power(SelectedUuids);
            ForEachLight(l => l.IsPoweredOn = true);
            _powerButton.IsVisible = false;
        }

        async void DmxAutoAddressButtonClickedHandler(object sender, EventArgs e)
        {
            var page = new MultiLightAutoAddressPage(SelectedLights);
            await SelmerelNavigation.Current.PushAsync(page);
        }

        async void ResetLightsButtonClickedHandler(object sender, EventArgs e)
        {
            if (!await SelmerelNavigation.Current.CreateAlert().SetTitle(Localization.Current.lights_reset_headline).SetMessage(Localization.Current.lights_reset_text).DisplayConfirmation())
            {
                return;
            }

            // The cache is cleared before the reset command is sent, so the next UpdateData does
            // not read the values stored before the reset.
            _cacheStorage.ResetCache();
            LightCommandSender.Reset(SelectedUuids);
        }

        async void CrmxUnpairButtonHandler(object sender, EventArgs e)
        {
            if (!await SelmerelNavigation.Current.CreateAlert().SetTitle(Localization.Current.lights_crmx_unpair_headline).SetMessage(Localization.Current.lights_crmx_unpair_text).DisplayConfirmation())
            {
                return;
            }

            LightCommandSender.CrmxUnpair(SelectedUuids);
        }

        async void UnbondBluetoothHandler(object sender, EventArgs e)
        {
            if (!await SelmerelNavigation.Current.CreateAlert().SetTitle("Unbond Bluetooth").SetMessage("Please confirm that you really want to unbond bluetooth of the light(s).").DisplayConfirmation())
            {
                return;
            }

            LightCommandSender.ResetBluetooth(SelectedUuids);
            // UpdateControls runs right away instead of waiting for the next timer tick.
            ForEachLight(light => light.BluetoothBonded = false);
            UpdateControls();
        }

        async void TheftAlarmButtonClickedHandler()
        {
            // Arming goes through the TheftAlarmPopup and happens only when the popup returns OK.
            // Disarming needs no confirmation.
            if (!_theftAlarmButton.IsSelected)
            {
                var popup = new TheftAlarmPopup();
                var result = await SelmerelNavigation.Current.ShowPopup(popup);
                if (result == PopupResult.OK)
                {
                    SetAlarm(true);
                }
            }
            else
            {
                SetAlarm(false);
            }
        }

        /// <summary>
        /// Used for both arming and disarming. It sends 1 or 0, records IsArmed for each light, and
        /// sets the icon and selection the same way UpdateControlsImpl does.
        /// </summary>
        void SetAlarm(bool isArmed)
        {
            LightCommandSender.TheftAlarm(SelectedUuids, isArmed ? 1 : 0);

            ForEachLight(light => light.IsArmed = isArmed);
            _theftAlarmButton.Source = ResourceHelper.GetImageSource(isArmed ? "icon_alarm_armed.png" : "icon_alarm_disarmed.png");
            _theftAlarmButton.IsSelected = isArmed;
        }

        void RuntimeComboBoxValueChangedHandler()
        {
            ForEachLight(light => light.Runtime = _runtimeComboBox.Value);
            LightCommandSender.LedRuntime(SelectedUuids, _runtimeComboBox.Value);
        }

        async void ShowAntiFlickerPopupHandler(object sender, EventArgs e)
        {
            var data = CreatePwmData();
            var popup = new AntiFlickerPopup(data);
            // The handler is subscribed only while the popup is shown. The await returns when the
            // popup closes, and the handler is then removed so the closed popup no longer reaches
            // this page.
            popup.Changed += AntiFlickerPopupChangedChanged;
            await SelmerelNavigation.Current.ShowPopup(popup);
            popup.Changed -= AntiFlickerPopupChangedChanged;
        }

        void AntiFlickerPopupChangedChanged(PwmData data)
        {
            LightCommandSender.Pwm(SelectedUuids, data);
            // GetValueOrDefault stores the type's default value when the popup leaves HighSpeed
            // empty. The command above is sent with the data unchanged.
            var highspeed = data.HighSpeed.GetValueOrDefault();
            ForEachLight(l =>
            {
                l.PwmHighSpeed = highspeed;
                l.PwmFps = data.Fps;
                l.PwmFreq = data.Freq;
            });
        }

        void TurnBy180ControlToggledHandler(object sender, EventArgs e)
        {
            var value = _turnBy180Control.IsToggled;
            ForEachLight(l => l.TurnBy180 = value);
            LightCommandSender.TurnBy180(SelectedUuids, value);
        }

        void EnableBlueModeByIRToggledHandler(object sender, EventArgs e)
        {
            var value = _enableBlueModeButton.IsToggled;
            ForEachLight(l => l.EnableBlueModeByIR = value);
            LightCommandSender.EnableBlueModeByIR(SelectedUuids, value);
        }

        void FresnelBatteryPriorityComboBoxValueChangedHandler()
        {
            var value = _fresnelBatteryPriorityComboBox.Value;
            ForEachLight(l => l.IntExtBattMode = value);
            LightCommandSender.Fresnel_BatteryPriority(SelectedUuids, value);
        }

        void FresnelFanModeComboBoxValueChangedHandler()
        {
            var value = _fresnelFanModeComboBox.Value;
            ForEachLight(l => l.FanMode = value);
            LightCommandSender.Fresnel_FanMode(SelectedUuids, value);
        }

        void FresnelDmxFanValueChangedHandler(DmxFan fan)
        {
            ForEachLight(l => l.FanByDmx = fan);
            // Only ON sends true; every other fan value, including Unknown, sends false.
            LightCommandSender.Fresnel_DmxFan(SelectedUuids, fan == DmxFan.ON);
        }

        void LockUiButtonClickedHandler(object sender, EventArgs e)
        {
            // Reads the lock state from SelmerelPref rather than from _data and requests the
            // opposite state, so each click flips it.
            bool islocked = SelmerelPref.alarm_siren_state == silent_state_t.A_SILENT_ALWAYS && SelmerelPref.alarm_armed;
            AlarmHelper.SetControlPanelLock(!islocked, SelectedUuids);
        }

        void OutputGainControlToggledHandler(object sender, EventArgs e)
        {
            bool value = _outputGainControl.IsToggled;
            ForEachLight(l => l.OutputGain = value);
            LightCommandSender.OutputGain(SelectedUuids, value);
        }
    }
}
