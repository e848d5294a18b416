namespace Selmerel.UserInterface.Interfaces.BarControls;

/// <summary>
/// The main menu bar: a dockable toolbar the bar manager keeps as its menu.
/// </summary>
public interface ISelmerelMenuBar : ISelmerelDockableToolBar
{
}
