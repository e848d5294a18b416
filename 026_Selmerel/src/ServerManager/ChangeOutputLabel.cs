/*
 * Toolbar label placed ahead of the output combo box, with its tooltip switched off after the base
 * constructor runs.
 */
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WrapperContainers.Commands;

namespace Selmerel.ServerManager
{
    public class ChangeOutputLabel : ToolBarLabelCommand
    {
        public ChangeOutputLabel()
            : base("Output", "ChangeOutput:", Commands.ProgramOutputCategory.MenuItemText, -1)
        {
            ToolTipEnabled = false;
        }
    }
}
