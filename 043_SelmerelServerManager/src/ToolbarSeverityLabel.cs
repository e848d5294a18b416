/*
 * Declares the severity caption label in the ServerLog category, with no behaviour of its own.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
    public class ToolbarSeverityLabel : ToolBarLabelCommand
	{
        public ToolbarSeverityLabel()
			: base("ServerLog", "Severity:", Localizable.Menu.Severity, -1)
        {
		}
	}
}
