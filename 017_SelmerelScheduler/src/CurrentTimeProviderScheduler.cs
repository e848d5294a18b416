using System;
using System.Globalization;
using Selmerel.Core;

namespace Selmerel.Scheduler
{
    public class CurrentTimeProviderScheduler : ICurrentTimeProviderScheduler
    {
        public DateTime GetCurrentTime()
        {
            var now = DateTime.Now;
            return now;
        }

        public string GetCurrentTimeDatabaseString()
        {
            var now = DateTime.Now;
            // Formats the local time as a culture-independent ISO 8601 value and wraps it in single quotes
            // so it can be inlined into SQL text.
            var nowString = $"'{now.ToString("s", CultureInfo.InvariantCulture)}'";
            return nowString;
        } 
    }
}
