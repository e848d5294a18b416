/*
 * Sends power-related commands: runtime plus power scheme, a daily standby alarm time, and
 * blackout on or off. Each one stops pending transmission before sending its command.
 */
using System;

namespace JaldaLin
{
    public static class PowerSchemeSender
    {
        public static void SendRuntime(bool toAllLights)
        {
            var command = new BoxCommand();
            // A target for all lights is added only when asked. Otherwise the command goes out
            // without an explicit target.
            if (toAllLights)
                command.AddTarget(TargetFactory.Create(TargetTypes.All, 0));

            float runtime = SelmerelPref.runtime;
            // The float is truncated before scaling, so 2.7 sends 65536, while FromRuntime still
            // receives the full 2.7.
            command.AddParam(BoxCommandParam.LED_RUNTIME, (int)runtime * 32768);
            command.AddParam(BoxCommandParam.POWER_SCHEME, PowerSchemeConvert.FromRuntime(runtime));

            CoreService.Current.StopTransmit();
            CoreService.Current.SendCommand(command);
        }

        public static void SendStandbySchedule(UTC_ALARM_STANDBY type, StandbySchedule schedule)
        {
            long seconds = 0;
            // An inactive schedule sends 0 seconds.
            if (schedule.Active)
            {
                var now = DateTime.Now;
                // Uses today's local date at the given hour and minute. If that time has passed,
                // it moves to tomorrow, then converts to UTC Unix seconds.
                var utc = now.Date.AddHours(schedule.Hour).AddMinutes(schedule.Minute);
                if (now > utc)
                    utc = utc.AddDays(1);

                seconds = new DateTimeOffset(utc.ToUniversalTime()).ToUnixTimeSeconds();
            }

            // Sixteen hex digits of seconds followed by four of the type. For example, seconds 1
            // with type 2 gives "00000000000000010002".
            var text = $"{seconds:X16}{(int)type:X4}";
            CoreService.Current.StopTransmit();

            var command = new BoxCommand {IsNoTargetCommand = true};
            command.AddParam(BoxCommandParam.UTC_ALARM_SET, text);
            CoreService.Current.SendCommand(command);
        }


        public static void SetPowerDown()
        {
            SendBlackout(true);
        }

        public static void SetPowerUp()
        {
            SendBlackout(false);
        }

        private static void SendBlackout(bool blackout)
        {
            var command = new BoxCommand();
            if (PowerSchemePref.SendToAllLights)
                command.AddTarget(TargetFactory.Create(TargetTypes.All, 0));

            // 1 means blackout (power down) and 0 means power up.
            command.AddParam(BoxCommandParam.POWER_COMMAND, blackout ? 1 : 0);

            CoreService.Current.StopTransmit();
            CoreService.Current.SendCommand(command);
        }
    }
}
