/*
 * Fills the output window's toolbar and builds its popup menu. Build adds the label, the category
 * combo box and the clear command in that order, and BuildMenu creates a menu with its own clear
 * command and registers it with the bar manager.
 */
using Selmerel.IDE;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.WrapperContainers.BarControls;

namespace Selmerel.ServerManager
{
    public class ProgramOutputToolbarBuiler : ToolBarBuilderBase
    {
        public ProgramOutputToolbarBuiler(BackgroundTaskOutputControlWpf outputControl)
        {
            OutputControl = outputControl;
        }


        public BackgroundTaskOutputControlWpf OutputControl { get; }

        public void Build(ISelmerelBarCommandLinkCollection commandLinks)
        {
            var changeLabel = new ChangeOutputLabel();
            AddLink(commandLinks, changeLabel.CreateCommandLink(), true);

            var changeOutput = new CommandChangeOutput(OutputControl);
            // Build and BuildMenu each create their own command instances, all bound to the same
            // output control.
            var clearOutput = new CommandClearOutput(OutputControl);

            AddLink(commandLinks, changeOutput.CreateCommandLink());
            AddLink(commandLinks, clearOutput);
        }

        public PopupMenuBase BuildMenu()
        {
            var menu = PopupMenuBase.CreateInstance("OutputMenu", IdeManager);

            AddPopupMenuLink(menu.CommandLinks, new CommandClearOutput(OutputControl));

            IdeManager.BarManager.PopupMenus.Add(menu);
            return menu;
        }
    }
}
