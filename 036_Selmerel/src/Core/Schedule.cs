/*
 * Base class for job schedules. It holds a name, the creator, the runtime type name and an
 * optional hour window, and subclasses override GetNextTimerLocal to decide when a job fires.
 * IsDue and CalculateNextTimerUtc both pass the last run through GetNextTimerLocal and measure it
 * against the shared static TimeProvider clock. ComputeRangeStartAndEndTime and InRange test
 * whether a run time falls inside the RangeStartHour to RangeEndHour window, which may wrap past
 * midnight. The attributes list the derived schedule types so that XML, data contract and JSON
 * serializers can round-trip derived instances through a Schedule reference.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    /// <summary>
    /// Represents a scheduling date/time with configurable start and stop time.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(RealTimeJobScheduleRest))]
    [XmlInclude(typeof(RunOnceSchedule))]
    [XmlInclude(typeof(HourlySchedule))]
    [XmlInclude(typeof(DailySchedule))]
    [XmlInclude(typeof(WeeklySchedule))]
    [XmlInclude(typeof(MonthlySchedule))]
    [XmlInclude(typeof(RunOnEmailDropSchedule))]
    [XmlInclude(typeof(RunOnFileDropSchedule))]
    [XmlInclude(typeof(RunOnSubmissionSchedule))]
    [XmlInclude(typeof(RunContinuouslySchedule))]
    [XmlInclude(typeof(NullSchedule))]
    [XmlInclude(typeof(AS2ListenerSchedule))]
    [Newtonsoft.Json.JsonConverter(typeof(SelmerelJsonSerializer<Schedule>))]
    [KnownType(typeof(RealTimeJobScheduleRest))]
    [KnownType(typeof(RunOnceSchedule))]
    [KnownType(typeof(HourlySchedule))]
    [KnownType(typeof(DailySchedule))]
    [KnownType(typeof(WeeklySchedule))]
    [KnownType(typeof(MonthlySchedule))]
    [KnownType(typeof(RunOnFileDropSchedule))]
    [KnownType(typeof(RunOnEmailDropSchedule))]
    [KnownType(typeof(RunOnSubmissionSchedule))]
    [KnownType(typeof(RunContinuouslySchedule))]
    [KnownType(typeof(NullSchedule))]
    [KnownType(typeof(AS2ListenerSchedule))]
    public class Schedule : IVerifiable
    {
        [XmlAttribute] public string Name;

        /// <summary>
        /// Static and mutable, and evaluated once when the type is initialized, so it is 100 years
        /// after that moment and not after each use.
        /// </summary>
        public static DateTimeOffset DateTimeMaxValue = DateTimeOffset.UtcNow.AddYears(100);
        /// <summary>
        /// Shared by every schedule: replacing it changes the current time that IsDue and the base
        /// GetNextTimerLocal see.
        /// </summary>
        public static ICurrentTimeProvider TimeProvider = new CurrentTimeProvider();
        public static string DateFormat = "D";
        public static string TimeFormat = "T";
        

        public Schedule()
        {
            // GetType returns the runtime type, so a derived instance stores the subclass name and
            // not Schedule.
            TypeName = GetType().FullName;
        }

        public virtual string Detail { get; }
        public string CreatedBy { get; set; }

        /// <summary>
        /// List of allowed file extensions including this schedule
        /// </summary>
        public virtual FileType[] AllowedFileTypes
        {
            get
            {
                // A new array is built on every read, so callers can change it without affecting
                // other reads.
                return new[]
                    {
                        FileType.Df,
                        FileType.Wf,
                        FileType.Wfs,
                        FileType.Xfer,
                        FileType.AI,
                        FileType.Aif
                    };
            }
        }

        /// <summary>
        /// Sets hour when the schedule can begin execution. Specifically used in real time job execution.
        /// </summary>
        public int RangeStartHour { get; set; }

        /// <summary>
        /// Sets hour when the schedule must end execution. Specifically used in real time job execution.
        /// </summary>
        public int RangeEndHour { get; set; }

        public string TypeName { get; set; }

        public virtual IEnumerable<FilePath> FilePaths
        {
            get
            {
                // The base schedule references no files and yields an empty sequence.
                yield break;
            }
        }

        public virtual IEnumerable<SharedResourceFilePath> SharedResourcePaths
        {
            get
            {
                yield break;
            }
        }

        public virtual void Verify(VerificationContext context, int contextIndex = -1, 
            object contextType = null)
        {
        }

        /// <summary>
        /// A schedule is due once its next fire time, computed from the last run, is at or before
        /// the provider's current time.
        /// </summary>
        public bool IsDue(DateTimeOffset lastRun)
        {
            return GetNextTimerLocal(lastRun) <= GetCurrentTimeLocal();
        }

        public static DateTimeOffset GetCurrentTimeLocal()
        {
            return TimeProvider.GetCurrentTimeWithOffset();
        }

        public DateTimeOffset CalculateNextTimerUtc(DateTimeOffset lastRun)
        {
            // MinValue marks a job that has never run and is passed through as it is rather than
            // converted to local time.
            var lastUpdate = lastRun == DateTimeOffset.MinValue ? DateTimeOffset.MinValue : lastRun.ToLocalTime();

            return GetNextTimerLocal(lastUpdate).ToUniversalTime();
        }

        /// <summary>
        /// Called to provision the job.
        /// Should always return time in localtime.
        /// </summary>
        protected virtual DateTimeOffset GetNextTimerLocal(DateTimeOffset lastRun)
        {
            // The default next time is the current time, so a base schedule fires as soon as it is
            // checked.
            return GetCurrentTimeLocal();
        }

        protected string GetOrdinal(int dayOfMonth)
        {
            string append;
            // Returns only the suffix. Values 11 to 19 take "th" (11th, 12th, 13th), and the rest
            // follow the last digit: 21 gives "st", 22 "nd", 23 "rd", 30 "th".
            if (dayOfMonth > 10 && dayOfMonth < 20)
            {
                append = "th";
            }
            else
            {
                append = (dayOfMonth % 10) == 1 ? "st" : (dayOfMonth % 10) == 2 ? "nd" : (dayOfMonth % 10) == 3 ? "rd" : "th";
            }

            return append;
        }

        public DateTimeOffset[] ComputeRangeStartAndEndTime(DateTimeOffset nextRun)
        {
            DateTimeOffset rangeStart;
            DateTimeOffset rangeEnd;
            // A same-day window: with start 8, end 17 and a run at 10:30, it spans 08:00 to 17:00
            // on that day.
            if (RangeEndHour > RangeStartHour)
            {
                rangeStart = new DateTimeOffset(nextRun.Year, nextRun.Month, nextRun.Day, RangeStartHour, 0, 0, nextRun.Offset);
                rangeEnd = new DateTimeOffset(nextRun.Year, nextRun.Month, nextRun.Day, RangeEndHour, 0, 0, nextRun.Offset);
            }
            else
            {
                // A window that wraps midnight, such as start 22 and end 6. A run at 23:00 opens
                // it today at 22:00. A run at 03:00 opens it yesterday at 22:00. A run at 12:00
                // gets today's 22:00, which leaves 12:00 outside.
                if (nextRun.Hour > RangeStartHour)
                {
                    rangeStart = new DateTimeOffset(nextRun.Year, nextRun.Month, nextRun.Day, RangeStartHour, 0, 0, nextRun.Offset);
                }
                else if (nextRun.Hour < RangeEndHour)
                {
                    rangeStart = new DateTimeOffset(nextRun.Year, nextRun.Month, nextRun.Day, RangeStartHour, 0, 0, nextRun.Offset).AddHours(-24);
                }
                else
                {
                    rangeStart = new DateTimeOffset(nextRun.Year, nextRun.Month, nextRun.Day, RangeStartHour, 0, 0, nextRun.Offset);
                }

                // The window length is 24 minus (start minus end) hours: 24 - (22 - 6) = 8, so
                // 22:00 to 06:00 the next day.
                rangeEnd = rangeStart.AddHours(24 - (RangeStartHour - RangeEndHour));
            }

            return new[] { rangeStart, rangeEnd };
        }

        public virtual bool InRange(DateTimeOffset nextRun)
        {
            // The window is built on the UTC form of the run, so the range hours are read as UTC
            // hours. The comparison is by instant, so 10:00+02:00 falls inside an 8 to 17 window.
            var rangeDates = ComputeRangeStartAndEndTime(nextRun.ToUniversalTime());

            return nextRun >= rangeDates[0] && nextRun <= rangeDates[1];
        }

        protected void VerifyHourRange(VerificationContext context)
        {
            // Errors are keyed by Name. Equal hours would send ComputeRangeStartAndEndTime down
            // the wrap branch and give a full 24-hour window.
            if (RangeEndHour < 0)
            {
                context.Messages.Add(Name, Messages.EndHourMustBeBetween000And2300.Text, MessageType.Error);
            }

            if (RangeStartHour == RangeEndHour)
            {
                context.Messages.Add(Name, Messages.StartHourCannotBeSameAsTheEndHour.Text, MessageType.Error);
            }
        }

        public virtual string GetScheduleDetail()
        {
            // By default there is no detail text.
            return string.Empty;
        }

        /// <summary>
        /// Converts a local datetimeoffset hour into UTC hour value
        /// </summary>
        public int ConvertLocalHourToUtc(int localHour)
        {
            var tzi = TimeZoneInfo.Local;

            // Uses today's date, so today's daylight-saving offset applies, and only the hour is
            // kept. For example, at UTC+2, local hour 1 maps to 23 on the previous day and returns
            // 23.
            DateTime utcDateTime = TimeZoneInfo.ConvertTimeToUtc(DateTime.Today.AddHours(localHour), tzi);

            return utcDateTime.Hour;
        }

        public int ConvertUtcHourToLocal(int utcHour)
        {
            var tzi = TimeZoneInfo.Local;

            // Anchored on today's UTC date. At UTC+2, UTC hour 23 maps to 01 on the next local day
            // and returns 1.
            DateTime localDateTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow.Date.AddHours(utcHour), tzi);

            return localDateTime.Hour;
        }
    }
}
