// Stand-in for the CQL date and time value types of the DataStax C# driver for Apache Cassandra (namespace
// Cassandra), which no registry serves; written from the calls this product makes. It is not the vendor's code.

namespace Cassandra
{
    /// <summary>A CQL date: a day without time of day or zone.</summary>
    public class LocalDate
    {
        public LocalDate(int year, int month, int day)
        {
            Year = year;
            Month = month;
            Day = day;
        }

        public int Year { get; }

        public int Month { get; }

        public int Day { get; }

        /// <summary>The start of the day, at UTC.</summary>
        public DateTimeOffset ToDateTimeOffset()
        {
            return new DateTimeOffset(Year, Month, Day, 0, 0, 0, TimeSpan.Zero);
        }

        public override string ToString()
        {
            return Year.ToString("0000") + "-" + Month.ToString("00") + "-" + Day.ToString("00");
        }
    }

    /// <summary>A CQL time: a time of day with nanosecond precision.</summary>
    public class LocalTime
    {
        public LocalTime(int hour, int minute, int second, int nanoseconds)
        {
            Hour = hour;
            Minute = minute;
            Second = second;
            Nanoseconds = nanoseconds;
        }

        public int Hour { get; }

        public int Minute { get; }

        public int Second { get; }

        public int Nanoseconds { get; }

        /// <summary>hh:mm:ss, followed by .nnnnnnnnn when there are nanoseconds.</summary>
        public override string ToString()
        {
            var text = Hour.ToString("00") + ":" + Minute.ToString("00") + ":" + Second.ToString("00");
            return Nanoseconds > 0 ? text + "." + Nanoseconds.ToString("000000000") : text;
        }
    }
}
