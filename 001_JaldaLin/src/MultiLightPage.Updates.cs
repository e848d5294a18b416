/*
 * Turns the per-light caches into aggregated values and applies them to the page's controls.
 * UpdateData clears the MultiLightData and appends one entry per selected light to each field. It
 * takes XLR and pixel counts from product definitions and uses fallbacks when a product is
 * unknown. UpdateControls then reads each field's Get and Same results to choose icons,
 * visibility, text and mixed (null) toggle states. Controls whose creation depended on the lights
 * or on firmware are only touched behind the same checks or behind their IsVisible flag.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;

namespace JaldaLin
{
    public partial class MultiLightPage
    {
        /// <summary>
        /// True only when the quarter, half and full pixel counts all have Same set. The build and
        /// update code use this to decide whether the pixel-dependent DMX controls are usable.
        /// </summary>
        bool SamePixels()
        {
            return _data.PixelCountQuarter.Same && _data.PixelCountHalf.Same && _data.PixelCountAll.Same;
        }

        /// <summary>
        /// Passes the raw value through DmxInputSelect.FromInputSelectRaw and maps a result of 8 to
        /// 10. Every other result is returned unchanged, so 3 stays 3.
        /// </summary>
        int ConvertInputSelect(int value)
        {
            var inputSelect = DmxInputSelect.FromInputSelectRaw(value).InputSelect;
            if (inputSelect == 8)
            {
                inputSelect = 10;
            }
            return inputSelect;
        }

        PwmData CreatePwmData()
        {
            // requiresAc is true only if every selected light has ProdId 37, which also makes it
            // true for an empty selection.
            var requiresAc = SelectedLights.All(l => l.ProdId == 37);
            var data = new PwmData(requiresAc, _data.PwmHighSpeed.Value, _data.PwmFps.Value, _data.PwmFreq.Value);
            return data;
        }

        /// <summary>
        /// Reports only in developer mode, and only for the first missing product on this page
        /// instance, because the flag is only ever set, here. The alert is posted to the main
        /// thread.
        /// </summary>
        void ReportNotFoundProduct(ILight light)
        {
            if (!SystemInfo.Current.DeveloperMode)
            {
                return;
            }
            if (_notFoundProductReported)
            {
                return;
            }
            _notFoundProductReported = true;
            var message = $"Product definition for light with Name:{light.Name} ProdId:{light.ProdId} and HwRev:{light.HwRev} not found!";
            MainThread.BeginInvokeOnMainThread(() => SelmerelNavigation.Current.DisplayAlert(message));
        }

        void UpdateData()
        {
            // Cleared first so that each pass aggregates only the current cache values and not
            // entries appended on earlier passes.
            _data.Clear();
            foreach (var light in SelectedLights)
            {
                var cache = _cacheStorage[light];
                var p = ProductRepository.GetProduct(light.ProdId, light.HwRev);
                bool hasXlr = false;
                // Fallbacks for a light without a product definition: no XLR, one pixel for each
                // count, and input mode -2. The input mode is only converted from the cache when
                // the product is known.
                int pixelQuarter = 1;
                int pixelHalf = 1;
                int pixelAll = 1;
                int inputMode = -2;
                bool found = p != null;
                if (!found)
                {
                    ReportNotFoundProduct(light);
                }
                if (found)
                {
                    hasXlr = p.HasXLR;
                    pixelQuarter = p.PixelCountQuarter;
                    pixelHalf = p.PixelCountHalf;
                    pixelAll = p.PixelCountAll;
                    inputMode = ConvertInputSelect(cache.DmxInputSelect.Value);
                }
                _data.IsProductFound.Add(found);
                _data.IsArmed.Add(cache.IsArmed.Value);
                _data.AlarmSilent.Add(cache.AlarmSilent.Value);
                _data.IsIdentified.Add(light.IsIdentifyActive);
                var poweron = cache.IsPoweredOn.Value;
                // Standby is recorded only for powered-on lights, so IsStandby aggregates over
                // that subset. When every light is off it receives no entries.
                if (poweron)
                {
                    _data.IsStandby.Add(cache.IsStandby.Value);
                }
                _data.IsPoweredOn.Add(poweron);
                _data.CrmxPaired.Add(light.IsCrmxPaired);
                _data.IsCrmxInstalled.Add(light.IsCrmxInstalled);
                _data.HasXlr.Add(hasXlr);
                _data.AcFailure.Add(cache.DmxAcFailure.Value);
                _data.DmxDimmerCurve.Add(cache.DmxDimmer.Value);
                _data.DmxFail.Add(cache.DmxFail.Value);
                _data.DmxTable.Add(cache.DmxTable.Value);
                _data.DmxStrobe.Add(cache.DmxStrobe.Value);
                _data.DmxAddress.Add(cache.DmxAddress.Value);
                _data.Runtime.Add(cache.Runtime.Value);
                _data.DmxInputMode.Add(inputMode);
                _data.PixelCountQuarter.Add(pixelQuarter);
                _data.PixelCountHalf.Add(pixelHalf);
                _data.PixelCountAll.Add(pixelAll);
                _data.DmxPixels.Add(cache.DmxPixels.Value);
                _data.TurnBy180.Add(cache.TurnBy180.Value);
                _data.IntExtBattMode.Add(cache.IntExtBattMode.Value);
                _data.FanMode.Add(cache.FanMode.Value);
                _data.FanByDmx.Add(cache.FanByDmx.Value);
                _data.EnableBlueModeByIR.Add(cache.EnableBlueModeByIR.Value);
                _data.PwmHighSpeed.Add(cache.PwmHighSpeed.Value);
                _data.PwmFps.Add(cache.PwmFps.Value);
                _data.PwmFreq.Add(cache.PwmFreq.Value);
            }
        }

        void UpdateControls()
        {
            // Any exception from the update is caught and Debugger.Break is called instead of
            // letting it escape. The controls keep whatever state the statements before the
            // failure had set.
            try
            {
                UpdateControlsImpl();
            }
            catch (Exception)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        void UpdateControlsImpl()
        {
            if (_theftAlarmButton.IsVisible)
            {
                var state = _data.IsArmed.Get();
                if (_theftAlarmButton.IsSelected != state)
                {
                    _theftAlarmButton.Source = ResourceHelper.GetImageSource(state ? "icon_alarm_armed.png" : "icon_alarm_disarmed.png");
                    _theftAlarmButton.IsSelected = state;
                }
            }
            // The page counts as locked when the silent state is A_SILENT_ALWAYS and the lights
            // are armed. The lock button is disabled while the header alarm button is selected.
            var islocked = _data.AlarmSilent.Value == silent_state_t.A_SILENT_ALWAYS && _data.IsArmed.Get();
            if (BridgeData.Current.CheckFirmwareVersion_5_14_0())
            {
                if (SelectedLights.Any(l => l.CheckFirmwareVersion_5_14_0()))
                {
                    if (SelectedLights.All(l => l.HasTheftAlarm() || l.IsNyxWithPowerStation()))
                    {
                        _lockUIButton.IsEnabled = !_theftAlarmButton.IsSelected;
                        _lockUIButton.Text = islocked ? Localization.Current.todo_unlock_control_panel : Localization.Current.todo_lock_control_panel;
                    }
                }
            }

            _unbondBluetoothButton.IsVisible = SelectedLights.Any(x => x.BluetoothBonded);
            var poweron = _data.IsPoweredOn.Get();
            var same = _data.IsPoweredOn.Same;
            // The power button appears only when all lights agree and are off; otherwise the
            // standby button takes the shared cell. Example: one light on and one off gives Same
            // false, so the standby button shows.
            _powerButton.IsVisible = !poweron && same;
            _standbyButton.IsVisible = !_powerButton.IsVisible;
            if (_standbyButton.IsVisible)
            {
                _standbyButton.IsSelected = _data.IsStandby.Get();
            }
            _runtimeComboBox.Value = _data.Runtime.Get();
            _identifyButton.IsSelected = _data.IsIdentified.Get();
            // A mixed selection counts as both paired and installed. The unpair button therefore
            // stays enabled and visible when only some of the lights have CRMX paired or
            // installed.
            var crmx = _data.CrmxPaired.Get() || !_data.CrmxPaired.Same;
            var crmxInstalled = _data.IsCrmxInstalled.Get() || !_data.IsCrmxInstalled.Same;
            _crmxUnpairButton.Text = crmx ? Localization.Current.reset_lights_crmx_unpair : Localization.Current.lights_crmx_not_paired;
            _crmxUnpairButton.IsEnabled = crmx;
            _crmxUnpairButton.IsVisible = crmxInstalled;
            if (_data.IsProductFound.Get())
            {
                _dmxInputSelectComboBox.IsVisible = true;
                _dmxController.UpdateInputSourceIcons(_data.HasXlr.Get(), crmxInstalled);
            }
            else
            {
                _dmxInputSelectComboBox.IsVisible = false;
            }
            // If the pixel counts differ, the controller gets 1, 1, 1 and the default DmxPixels
            // instead of any one light's values.
            var samePixels = SamePixels();
            var pixelQuarter = 1;
            var pixelHalf = 1;
            var pixelAll = 1;
            var pixelMode = default(DmxPixels);
            if (samePixels)
            {
                pixelQuarter = _data.PixelCountQuarter.Get();
                pixelHalf = _data.PixelCountHalf.Get();
                pixelAll = _data.PixelCountAll.Get();
                pixelMode = _data.DmxPixels.Get();
            }
            _dmxController.SetPixelsCount(pixelQuarter, pixelHalf, pixelAll);
            // Two calls are made. The first carries only the pixel mode, with every other argument
            // UNDEFINED or -2. The second carries the remaining values with the pixels argument
            // UNDEFINED, so the pixel mode is applied before the address, strobe, fan, table,
            // input, failure, dimmer and AC failure values.
            _dmxController.UpdateDmxData(-2, pixelMode, DmxStrobe.UNDEFINED, DmxFan.UNDEFINED, DmxTable.UNDEFINED, -2, DmxFailure.UNDEFINED, DmxDimmerCurve.UNDEFINED, DmxAcFailure.UNDEFINED);
            _dmxController.UpdateDmxData(_data.DmxAddress.Get(), DmxPixels.UNDEFINED, _data.DmxStrobe.Get(), _data.FanByDmx.Get(), _data.DmxTable.Get(), _data.DmxInputMode.Get(), _data.DmxFail.Get(), _data.DmxDimmerCurve.Get(), _data.AcFailure.Get());
            if (_turnBy180Control.IsVisible)
            {
                // null is passed when the lights disagree, so a mixed selection is not shown as
                // any single light's value.
                bool? value = null;
                if (_data.TurnBy180.Same)
                {
                    value = _data.TurnBy180.Value;
                }
                _turnBy180Control.SetIsToggled(value);
            }
            if (_fresnelBatteryPriorityComboBox.IsVisible)
            {
                _fresnelBatteryPriorityComboBox.Value = _data.IntExtBattMode.Get();
            }
            if (_fresnelFanModeComboBox.IsVisible)
            {
                _fresnelFanModeComboBox.Value = _data.FanMode.Get();
            }
            if (BridgeData.Current.CheckFirmwareVersion_5_14_0())
            {
                if (SelectedLights.TrueForAll(l => l.CheckFirmwareVersion_5_14_0()))
                {
                    bool? value = _data.EnableBlueModeByIR.Same ? _data.EnableBlueModeByIR.Get() : null;
                    _enableBlueModeButton.SetIsToggled(value);
                }
            }
            if (_pwmButton.IsVisible)
            {
                var data = CreatePwmData();
                // Each PWM field's Same flag is passed along with the data, so the button gets,
                // per value, whether all lights share it.
                _pwmButton.Update(data, _data.PwmHighSpeed.Same, _data.PwmFps.Same, _data.PwmFreq.Same);
            }
        }
    }
}
