/*
 * Declares a label in the UpdateStatus category, named like the update check command, with
 * inherited behaviour only.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	public class UpdateCheckerLabel : ToolBarLabelCommand
    {
        public UpdateCheckerLabel()
            : base("UpdateStatus", "Check for Updates", Localizable.Menu.UpdateCheck, -1)
        {
	    }
	}
}
