/*
 * Builds single-purpose box commands and sends them to the lights given as one long uuid or as an
 * IEnumerable<long>, through CoreService.SendCommandForLights. Each method creates a fresh command
 * with one parameter, or a few in DmxProfile. SendFanModeToAll instead targets the box at index 0
 * and stops transmission first, the same pattern the other broadcast senders use.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    public static class LightCommandSender
    {
        /// <summary>
        /// Reuses the PWM command layout from AntiFlickerSender, so the scaling and the optional
        /// overdrive flag are the same.
        /// </summary>
        public static void Pwm(object uuids, PwmData data)
        {
            var command = AntiFlickerSender.CreateCommand(data);
            Send(uuids, command);
        }

        public static void CrmxUnpair(object uuids)
        {
            var command = new BoxCommand();
            // This parameter is added with no value.
            command.AddParam(BoxCommandParam.CRMX_UNPAIR);
            Send(uuids, command);
        }

        public static void TurnBy180(object uuids, bool toggled)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.TURN_BY_180_OR_LEGACY_WHITE_COLOR_2_26, toggled ? 1 : 0);
            Send(uuids, command);
        }

        public static void Fresnel_BatteryPriority(object uuids, intext_batt_mode_e value)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.BATTERY_PRIORITY_OR_LEGACY_WHITE_COLOR_1_25, (int)value);
            Send(uuids, command);
        }

        public static void Fresnel_FanMode(object uuids, fan_ctrl_mode_e value)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.FAN_MODE_OR_LEGACY_WHITE_COLOR_3_27, (int)value);
            Send(uuids, command);
        }

        public static void Fresnel_DmxFan(object uuids, bool value)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.DMX_FAN_OR_WHITE_COLOR_4, value ? 1 : 0);
            Send(uuids, command);
        }

        public static void EnableBlueModeByIR(object uuids, bool value)
        {
            var command = new BoxCommand();
            // The flag picks one of two fixed codes rather than sending 1 or 0.
            command.AddParam(BoxCommandParam.ENABLE_BLUE_MODE_BY_IR, value ? 0x193DF5 : 0x122F12);
            Send(uuids, command);
        }

        /// <summary>
        /// There is no uuid list here. The box target is added directly, and pending transmission
        /// is stopped before sending.
        /// </summary>
        public static void SendFanModeToAll(fan_ctrl_mode_e mode)
        {
            var command = new BoxCommand();
            command.AddTarget(TargetFactory.Create(TargetTypes.Box, 0));
            command.AddParam(BoxCommandParam.FAN_MODE_OR_LEGACY_WHITE_COLOR_3_27, (int)mode);
            CoreService.Current.StopTransmit();
            CoreService.Current.SendCommand(command);
        }


        public static void ResetBluetooth(object uuids)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.RESET_BLUETOOTH);
            Send(uuids, command);
        }


        public static void Reset(object uuids)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.RESET_LIGHTS);
            Send(uuids, command);
            // After a reset, the automatic layer broadcast is scheduled to start one minute later.
            LayersBroadcastStarter.StartAutomaticAfterOneMinute();
        }

        public static void LedRuntime(object uuids, int runtime)
        {
            var command = new BoxCommand();
            // The runtime is scaled by 32768. For example, 2 becomes 65536. The product fits in an
            // int only up to runtime 65535.
            command.AddParam(BoxCommandParam.LED_RUNTIME, runtime * 32768);
            Send(uuids, command);
        }

        public static void TheftAlarm(object uuids, int arm)
        {
            var command = AlarmHelper.CreateTheftAlarmCommand(arm);
            Send(uuids, command);
        }

        public static void Standby(object uuids, int valueCode)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.Standby, valueCode);
            Send(uuids, command);
        }

        public static void Power(object uuids)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.POWER_COMMAND, 0xAA76);
            Send(uuids, command);
        }

        public static void DmxInputSelect(object uuids, int mode)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.DMX_INPUT_SELECT, mode);
            Send(uuids, command);
        }

        public static void DmxFailure(object uuids, DmxFailure failureValue)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.DMX_FAILURE, (int)failureValue);
            Send(uuids, command);
        }

        public static void DmxDimmerCurve(object uuids, DmxDimmerCurve dimmerCurveValue)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.DIMMER_CURVE, (int)dimmerCurveValue);
            Send(uuids, command);
        }

        public static void DmxACFailure(object uuids, DmxAcFailure value)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.AC_FAILURE, (int)value);
            Send(uuids, command);
        }

        public static void DmxAddress(object uuids, int addressValue)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.DMX_ADDRESS, addressValue);
            Send(uuids, command);
        }

        public static void DmxProfile(object uuids, DmxPixels pixels, DmxStrobe strobe, DmxTable table, DmxFan fan)
        {
            var command = new BoxCommand();
            // Each part is added only when it is not NOT_SET, so a profile change can carry any
            // subset of the four parameters.
            if (pixels != DmxPixels.NOT_SET)
                command.AddParam(BoxCommandParam.DMX_PIXELS, (int)pixels);
            if (strobe != DmxStrobe.NOT_SET)
                command.AddParam(BoxCommandParam.DMX_STROBE, (int)strobe);
            if (table != DmxTable.NOT_SET)
                command.AddParam(BoxCommandParam.DMX_TABLE, (int)table);
            if (fan != DmxFan.NOT_SET)
                command.AddParam(BoxCommandParam.DMX_FAN_OR_WHITE_COLOR_4, (int)fan);

            // If all four are NOT_SET, this breaks into an attached debugger, and an empty command
            // is still sent.
            if (command.Params.Count == 0)
                System.Diagnostics.Debugger.Break();

            Send(uuids, command);
        }

        public static void OutputGain(object uuids, bool value)
        {
            var command = new BoxCommand();
            command.AddParam(BoxCommandParam.OUTPUT_GAIN_44, value ? 1 : 0);
            Send(uuids, command);
        }

        private static void Send(object uuids, BoxCommand command)
        {
            CoreService.Current.SendCommandForLights(uuids.Cast(), command);
        }

        /// <summary>
        /// A long becomes a one-element sequence, and an IEnumerable&lt;long&gt; is passed through
        /// unchanged. Anything else, including a boxed int, breaks into the debugger and returns
        /// null.
        /// </summary>
        private static IEnumerable<long> Cast(this object uuids)
        {
            if (uuids is long uuid)
                return new[] {uuid};
            if (uuids is IEnumerable<long> list)
                return list;
            System.Diagnostics.Debugger.Break();
            return default;
        }
    }
}
