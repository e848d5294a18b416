/*
 * Turns a DateRangeType into concrete start and end times, and from those into an inclusive SQL
 * range filter. GetDateFromTo and GetFromToLocal choose the same calendar periods: Sunday-based
 * weeks, calendar months, year-to-date and a rolling seven days. GetDateFromTo reads the current
 * moment as UTC and converts closed ends to UTC before the final normalising step. GetFromToLocal
 * works in local time throughout. GetRangeWhere calls GetDateFromTo and formats both ends through
 * the IDbProvider it is given.
 */
using System.Text;

namespace Selmerel.Core
{
    public static class DateRangeExtensionMethods
    {
        /// <summary>
        /// Both ends of one range are local time, or UTC when useUtc converts both.
        /// </summary>
        public static DateFromTo GetDateFromTo(this DateRangeType range, bool useUtc = false)
        {
            DateTime from, to;
            // Closed periods end one second before the next period begins, so the inclusive <= in
            // GetRangeWhere never takes in the next period's first instant.
            switch (range)
            {
                case DateRangeType.Today:
                    // The start is midnight today with Kind Local, while the end is the current
                    // moment read as UTC.
                    from = DateTime.Today.Date;
                    to = DateTime.UtcNow;
                    break;

                case DateRangeType.Yesterday:
                    from = DateTime.Today.Date.Subtract(TimeSpan.FromDays(1));
                    // Midnight today minus one second is 23:59:59 yesterday. It is converted to
                    // UTC here and turned back into local time below unless useUtc is set.
                    to = DateTime.Today.Date.AddSeconds(-1).ToUniversalTime();
                    break;

                case DateRangeType.ThisWeek:
                    // DayOfWeek counts Sunday as 0, so weeks start on Sunday: on a Wednesday (3)
                    // this steps back three days to Sunday midnight.
                    from = DateTime.Today.Subtract(TimeSpan.FromDays((int)(DateTime.Today.DayOfWeek)));
                    to = DateTime.UtcNow;
                    break;

                case DateRangeType.LastWeek:
                    // On a Wednesday this steps back 3 + 7 = 10 days to the previous Sunday. The
                    // end is this week's Sunday midnight minus one second, which is the Saturday
                    // before at 23:59:59.
                    from = DateTime.Today.Subtract(TimeSpan.FromDays((int)DateTime.Today.DayOfWeek + 7));
                    to = DateTime.Today.Subtract(TimeSpan.FromDays((int)DateTime.Today.DayOfWeek)).AddSeconds(-1).ToUniversalTime();
                    break;

                case DateRangeType.Last7Days:
                    // This is a rolling window of exactly 7 × 24 hours ending now, not aligned to
                    // midnight.
                    from = DateTime.UtcNow.Subtract(TimeSpan.FromDays(7));
                    to = DateTime.UtcNow;
                    break;

                case DateRangeType.LastMonth:
                    // With Today.Day at 15, stepping back 14 days gives the 1st of this month, and
                    // AddMonths(-1) then gives the 1st of the previous month.
                    from = DateTime.Today.Subtract(TimeSpan.FromDays(DateTime.Today.Day - 1)).AddMonths(-1);
                    // With Today.Day at 15, stepping back 15 days lands on the previous month's
                    // last day. Adding a day returns to the 1st, and removing a second gives
                    // 23:59:59 on that last day, whatever the month's length.
                    to = DateTime.Today.Subtract(TimeSpan.FromDays(DateTime.Today.Day)).AddDays(1).AddSeconds(-1).ToUniversalTime();
                    break;

                case DateRangeType.ThisMonth:
                    from = DateTime.Today.Subtract(TimeSpan.FromDays(DateTime.Today.Day - 1));
                    to = DateTime.UtcNow;
                    break;

                case DateRangeType.ThisYear:
                    // Steps back DayOfYear - 1 days to midnight on the first day of the year; on
                    // day 40 that is 39 days.
                    from = DateTime.Today.Subtract(TimeSpan.FromDays(DateTime.Today.DayOfYear - 1));
                    to = DateTime.UtcNow;
                    break;

                case DateRangeType.CustomRange:
                    // Returns early with From and To not set by this method, skipping the
                    // conversion below.
                    return new DateFromTo();

                default:
                    // Any other value yields null, which GetRangeWhere turns into an empty string.
                    return null;
            }

            if (useUtc)
            {
                // Both ends go through ToUniversalTimeWithMinMaxCheck whatever Kind the chosen
                // case gave them.
                from = from.ToUniversalTimeWithMinMaxCheck();
                to = to.ToUniversalTimeWithMinMaxCheck();
            }
            else
            {
                // ToLocalTime leaves Local values unchanged and converts Utc ones, so both ends
                // come out local even where a case built them in UTC.
                from = from.ToLocalTime();
                to = to.ToLocalTime();
            }

            return new DateFromTo
            {
                From = from,
                To = to
            };
        }

        /// <summary>
        /// Covers the same periods as GetDateFromTo, but open ends use DateTime.Now and closed ends
        /// stay local. Without useUtc nothing is converted, and every end keeps Kind Local.
        /// </summary>
        public static DateFromTo GetFromToLocal(this DateRangeType range, bool useUtc = false)
        {
            DateTime from, to;
            switch (range)
            {
                case DateRangeType.Today:
                    from = DateTime.Today.Date;
                    to = DateTime.Now;
                    break;

                case DateRangeType.Yesterday:
                    from = DateTime.Today.Date.Subtract(TimeSpan.FromDays(1));
                    to = DateTime.Today.Date.AddSeconds(-1);
                    break;

                case DateRangeType.ThisWeek:
                    from = DateTime.Today.Subtract(TimeSpan.FromDays((int)(DateTime.Today.DayOfWeek)));
                    to = DateTime.Now;
                    break;

                case DateRangeType.LastWeek:
                    from = DateTime.Today.Subtract(TimeSpan.FromDays((int)DateTime.Today.DayOfWeek + 7));
                    to = DateTime.Today.Subtract(TimeSpan.FromDays((int)DateTime.Today.DayOfWeek)).AddSeconds(-1);
                    break;

                case DateRangeType.Last7Days:
                    from = DateTime.Now.Subtract(TimeSpan.FromDays(7));
                    to = DateTime.Now;
                    break;

                case DateRangeType.LastMonth:
                    from = DateTime.Today.Subtract(TimeSpan.FromDays(DateTime.Today.Day - 1)).AddMonths(-1);
                    to = DateTime.Today.Subtract(TimeSpan.FromDays(DateTime.Today.Day)).AddDays(1).AddSeconds(-1);
                    break;

                case DateRangeType.ThisMonth:
                    from = DateTime.Today.Subtract(TimeSpan.FromDays(DateTime.Today.Day - 1));
                    to = DateTime.Now;
                    break;

                case DateRangeType.ThisYear:
                    from = DateTime.Today.Subtract(TimeSpan.FromDays(DateTime.Today.DayOfYear - 1));
                    to = DateTime.Now;
                    break;

                // As in GetDateFromTo, this returns without setting either end.
                case DateRangeType.CustomRange:
                    return new DateFromTo();

                default:
                    return null;
            }

            if (useUtc)
            {
                from = from.ToUniversalTimeWithMinMaxCheck();
                to = to.ToUniversalTimeWithMinMaxCheck();
            }

            return new DateFromTo
            {
                From = from,
                To = to
            };
        }

        /// <summary>
        /// Builds text of the form column &gt;= from AND column &lt;= to, inclusive at both ends.
        /// The provider formats the column name and each DateTime literal.
        /// </summary>
        public static string GetRangeWhere(this DateRangeType range, string columnName, IDbProvider provider, bool useUtc = false)
        {
            // This uses the ranges of GetDateFromTo, not those of GetFromToLocal.
            var fromTo = GetDateFromTo(range, useUtc);
            // When GetDateFromTo returns null, the caller gets an empty string instead of a
            // clause.
            if (fromTo == null)
            {
                return string.Empty;
            }

            var column = provider.BuildColumnName(columnName);
            var sb = new StringBuilder();
            sb.Append($"{column} >= {provider.GetDateTimeString(fromTo.From, null)} AND {column} <= {provider.GetDateTimeString(fromTo.To, null)}");

            return sb.ToString();
        }
    }
}
