/*
 * Text-only toolbar label in the Resources group for the resource filter, set up wholly by the
 * base constructor.
 */
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
    public class ToolbarResourceCommandLabel : ToolBarLabelCommand
    {
        public ToolbarResourceCommandLabel() : base("Resources", Localizable.Strings.ResourceFilter,
            Localizable.Menu.Resources, -1)
        {
        }
    }
}
