/*
 * Builds a date query for a dashboard from a date range. When isNow is set, each query first moves
 * the range's end to the current UTC time. A Yesterday range yields an empty query and leaves its
 * bounds untouched.
 */
using System;
using Selmerel.Core;

namespace Selmerel.VisualizationDashboard
{
    public class DashboardFilterInfo
    {
        private readonly DateFromTo _DateFromTo;
        private readonly DateRangeType _DateRangeType;
        private readonly bool IsNow;

        public DashboardFilterInfo(DateFromTo dDateFromTo, DateRangeType dateRangeType, bool isNow)
        {
            _DateFromTo = dDateFromTo;
            _DateRangeType = dateRangeType;
            IsNow = isNow;
        }

        public string GetQueryText()
        {
            UpdateRange();
            string queryStr = _DateRangeType != DateRangeType.Yesterday
                ? JaldaLinContext.Client.Servers.Current.GenerateQueryFromDate(_DateFromTo)
                : string.Empty;

            return queryStr;
        }

        private void UpdateRange()
        {
            // This changes the DateFromTo instance passed to the constructor, so the caller sees
            // the updated To; readonly only fixes the reference.
            if (IsNow && _DateRangeType != DateRangeType.Yesterday)
            {
                _DateFromTo.To = DateTime.UtcNow;
            }
        }
    }
}
