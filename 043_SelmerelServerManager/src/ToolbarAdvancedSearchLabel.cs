/*
 * A toolbar label that shows the localized advanced-search-applied text, with the same fixed
 * string passed as its first two constructor arguments. SetVisibility is overridden with an empty
 * body, so calls to it change nothing.
 */
using Selmerel.UserInterface.WPFWrappers.Commands;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class ToolbarAdvancedSearchLabel:WPFBarLabelCommand
    {
        public ToolbarAdvancedSearchLabel():base("Advance Search Applied", "Advance Search Applied", Localizable.Menu.AdvanceSearchApplied)
        {

        }
        public override void SetVisibility()
        {
            
        }
    }
}
