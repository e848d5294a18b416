/*
 * Contract for a view whose toolbar date-range combo sets a range and applies filtering.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.ServerManager;

public interface IHasDateRangeComboOnToolbar
{
    DateRangeType DateRange { get; set; }
    DateTime FromDate { get; set; }
    DateTime ToDate { get; set; }

    Task ApplyFilterAsync();
}
