namespace Selmerel.Core
{
    /// <summary>
    /// A helper class for Jobinfo
    /// </summary>
    public static class JobInfoHelper
    {
        /// <summary>
        /// Gets the job duration
        /// </summary>
        /// <returns>Job duration</returns>
        public static string CalculateDuration(DateTime? start, DateTime? end)
        {
            // Either time missing means the job has not started or not finished, so no duration is
            // shown.
            if (!start.HasValue || !end.HasValue)
                return string.Empty;

            // If end is before start the span is negative and is formatted as it is.
            var span = end.Value - start.Value;

            return span.GetDisplayString();
        }
    }
}
