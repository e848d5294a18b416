/*
 * Declares the date range caption label for the ServerLog toolbar, adding no behaviour of its own.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	public class ToolbarDateRangeLabel : ToolBarLabelCommand
    {
        public ToolbarDateRangeLabel()
            : base("ServerLog", "Date Range:", Localizable.Menu.DateRange, -1)
        {
        }
    }
}
