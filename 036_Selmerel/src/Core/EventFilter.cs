/*
 * Decides whether an exception matches a search string by its message, its stack trace or both,
 * chosen by flag bits.
 */
using System;
using System.Linq;

namespace Selmerel.Core
{
    public class EventFilter
    {
        public string SearchString { get; set; }

        public EventSearchType SearchType { get; set; }

        public bool IsMatch(Exception ex)
        {
            bool output = false;

            if ((SearchType & EventSearchType.EventName) == EventSearchType.EventName)
            {
                output = ex.Message.Contains(SearchString);
            }

            // When both flags are set, this result replaces the message result.
            if ((SearchType & EventSearchType.StackTrace) == EventSearchType.StackTrace)
            {
                output = ex.StackTrace.Contains(SearchString);
            }
            return output;
        }
    }
}
