/*
 * Declares the status caption label in the Status category; all behaviour comes from
 * ToolBarLabelCommand.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
    public class ToolbarJobStatusLabel : ToolBarLabelCommand
	{
        public ToolbarJobStatusLabel()
			: base("Status", "Status:", Localizable.Menu.Status, -1)
        {
		}
	}
}
