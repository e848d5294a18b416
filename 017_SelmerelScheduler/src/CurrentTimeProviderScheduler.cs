using System;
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
            // Formats with the current culture's local time and wraps the value in single quotes
            // so it can be inlined into SQL text.
            var nowString = $"'{now}'";
            return nowString;
        } 
    }
}
