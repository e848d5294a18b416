using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Selmerel.DataTransfer.Server.Components.Python
{
    /// <summary>
    /// Reads the activity payload a training container reports, a JSON object such as
    /// {"last_activity": "2024-05-01T10:15:00Z"}.
    /// </summary>
    public static class ActivityExtensionMethods
    {
        /// <summary>
        /// The time under the key, in UTC; a time without a zone counts as UTC. Throws when the key is
        /// missing or its value is not a time.
        /// </summary>
        public static DateTime ParseLastActivityTime(this string activity, string key)
        {
            var value = JObject.Parse(activity)[key];

            if (value == null || value.Type == JTokenType.Null)
            {
                throw new FormatException($"The activity has no '{key}' value.");
            }

            if (value.Type == JTokenType.Date)
            {
                return value.Value<DateTime>().ToUniversalTime();
            }

            return DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }
    }
}
