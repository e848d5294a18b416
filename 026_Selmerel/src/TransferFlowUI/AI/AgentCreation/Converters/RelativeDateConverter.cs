/*
 * WPF converter that turns a DateTime, or a string that parses as one under the current culture,
 * into a short relative label. It compares calendar dates against the local current date. Anything
 * else, or any exception, gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Converters
{
    public class RelativeDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                DateTime dateTime;
                
                if (value is DateTime)
                {
                    dateTime = (DateTime)value;
                }
                else if (value is string dateString && DateTime.TryParse(dateString, out DateTime parsedDate))
                {
                    dateTime = parsedDate;
                }
                else
                {
                    return string.Empty;
                }

                DateTime now = DateTime.Now;
                // Taking .Date on both sides ignores the time of day, so 23:59 yesterday against
                // 00:01 today counts as one day.
                TimeSpan timeDifference = now.Date - dateTime.Date;

                int daysAgo = (int)timeDifference.TotalDays;

                switch (daysAgo)
                {
                    case 0:
                        return "Today";
                    case 1:
                        return "Yesterday";
                    // Differences of 2 to 7 days read as "N days ago", for example "5 days ago".
                    case int days when days <= 7:
                        return $"{days} days ago";
                    case int days when days <= 30:
                        // Differences of 8 to 30 days round up to whole weeks: 8 gives (8+6)/7 = 2
                        // weeks, 14 gives 2, and 30 gives 5.
                        int weeks = (days + 6) / 7; // Mathematical ceiling: (days + 6) / 7
                        return $"{weeks} weeks ago";
                    default:
                        // Differences beyond 30 days show the absolute date, for example "Mar 04,
                        // 2021".
                        return dateTime.ToString("MMM dd, yyyy");
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
