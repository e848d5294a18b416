/*
 * Holds default format strings for date, time, timestamp and boolean values as public fields,
 * which each instance lets callers change.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class DefaultFormats
    {
        public string DateFormat = "yyyy-MM-dd";
        public string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.ffff";
        public string SmallDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        public string DateTimeOffsetFormat = "yyyy-MM-dd HH:mm:ss.fffff zzz";
        public string TimeFormat = "HH:mm:ss.fffffff";
        public string BooleanFormat = "1-0";
        public string TimeStampFormat = "yyyy-MM-dd HH:mm:ss";
    }
}
