/*
 * Declares the views caption label in the Views category; everything else is inherited.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
	public class ToolbarViewLabel : ToolBarLabelCommand
    {
        public ToolbarViewLabel()
            : base("Views","Views:", Localizable.Menu.Views, -1)
        {

        }
    }
}
