/*
 * Declares the servers caption label in the ServerLog category; all of its behaviour is inherited.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{

    public class ToolbarServersLabel : ToolBarLabelCommand
	{
        public ToolbarServersLabel()
			: base("ServerLog", "Servers:", Localizable.Menu.Servers, -1)
        {
		}
	}
}
