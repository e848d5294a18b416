/*
 * Maps power and standby settings onto SelmerelPref and decodes a light's alarm status string into
 * standby schedules. Setting a schedule writes its mode, hour and minute to preferences, marks
 * that direction valid and raises Changed. ParseAlarmStatus decodes its input and passes the
 * result through that same path.
 */
using System;

namespace JaldaLin
{
    public static class PowerSchemePref
    {
        public static bool SendToAllLights { get => SelmerelPref.standby_to_all_lights; set => SelmerelPref.standby_to_all_lights = value; }

        /// <summary>
        /// Reads true whenever talkbackplus is on, even after this is set to false, because the
        /// setter writes only seamless_runtime.
        /// </summary>
        public static bool IsSeamlessModeEnabled { get => SelmerelPref.talkbackplus || SelmerelPref.seamless_runtime; set => SelmerelPref.seamless_runtime = value; }

        /// <summary>
        /// These stay false until a schedule of that type is set in this process; they are not
        /// persisted.
        /// </summary>
        public static bool StandbyOnValid = false;
        public static bool StandbyOffValid = false;

        public static Action Changed;

        public static float GetRuntime()
        {
            return SelmerelPref.runtime;
        }

        public static void SetRuntime(float runtime)
        {
            SelmerelPref.runtime = runtime;
        }

        /// <summary>
        /// Active is not stored; only Mode, Hour and Minute are. A type other than ON or OFF stores
        /// nothing but still raises Changed.
        /// </summary>
        public static void SetStandbySchedule(UTC_ALARM_STANDBY type, StandbySchedule schedule)
        {
            if (type == UTC_ALARM_STANDBY.ON)
            {
                SelmerelPref.standby_on_mode = schedule.Mode;
                SelmerelPref.standby_on_hour = schedule.Hour;
                SelmerelPref.standby_on_minute = schedule.Minute;
                StandbyOnValid = true;
            }
            else if (type == UTC_ALARM_STANDBY.OFF)
            {
                SelmerelPref.standby_off_mode = schedule.Mode;
                SelmerelPref.standby_off_hour = schedule.Hour;
                SelmerelPref.standby_off_minute = schedule.Minute;
                StandbyOffValid = true;
            }
            else
            {
                System.Diagnostics.Debugger.Break();
            }

            Changed?.Invoke();
        }

        public static StandbySchedule GetPowerUpSchedule()
        {
            return new StandbySchedule
            {
                Mode = SelmerelPref.standby_on_mode,
                Hour = SelmerelPref.standby_on_hour,
                Minute = SelmerelPref.standby_on_minute,
            };
        }

        public static StandbySchedule GetPowerDownSchedule()
        {
            return new StandbySchedule
            {
                Mode = SelmerelPref.standby_off_mode,
                Hour = SelmerelPref.standby_off_hour,
                Minute = SelmerelPref.standby_off_minute,
            };
        }

        public static void ParseAlarmStatus(string s)
        {
            // Expects exactly 16 hex digits of Unix seconds followed by 4 hex digits of the alarm
            // type. Other lengths are ignored, and non-hex text makes Parse throw.
            if (s.Length != 20)
            {
                return;
            }

            string timeString = s.Substring(0, 16);
            string modeString = s.Substring(16, 4);

            long timestamp = long.Parse(timeString, System.Globalization.NumberStyles.HexNumber);
            UTC_ALARM_STANDBY alarm = (UTC_ALARM_STANDBY)int.Parse(modeString, System.Globalization.NumberStyles.HexNumber);

            StandbySchedule schedule = new StandbySchedule();
            // Zero means no alarm is set. Only Active changes, so Hour, Minute and Mode keep the
            // schedule's defaults when stored.
            if (timestamp == 0)
            {
                schedule.Active = false;
            }
            else
            {
                schedule.Active = true;
                // For example, a timestamp of 0x0E10 is 3600 s, one hour after the epoch in UTC,
                // converted to the device's local hour and minute.
                var dt = DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
                schedule.Hour = dt.Hour;
                schedule.Minute = dt.Minute;
            }
            SetStandbySchedule(alarm, schedule);
        }

    }

}
