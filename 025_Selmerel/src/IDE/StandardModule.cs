/*
 * The built-in module. It registers every command of StandardCommandList, which its base forwards
 * to the IDE manager, and adds the main menu bar docked at row 0, column 0 and set active.
 */
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.IDE;

public class StandardModule : IdeModuleBase
{
    public StandardModule()
    {
        var commands = new StandardCommandList();
        Commands.AddRange(commands.ToArray());

        ISelmerelMenuBar menuBar = new MainMenuBuilder().BuildMainMenu();
        Toolbars.Add(BuildMainMenu(menuBar));
    }

    private ISelmerelMenuBar BuildMainMenu(ISelmerelMenuBar menuBar)
    {
        menuBar.DockedRow = 0;
        menuBar.DockedColumn = 0;
        menuBar.Active = true;
        return menuBar;
    }
}
