/*
 * Declares the search caption label in the Views category; all of its behaviour is inherited.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	public class ToolbarSearchLabel : ToolBarLabelCommand
    {
        public ToolbarSearchLabel()
            : base("Views", "Search:", Localizable.Menu.Search, -1)
        {

		}
	}
}
