namespace Selmerel.UserInterface.Interfaces;

/// <summary>
/// Common base of the toolbar buttons and menu items that are bound to a command.
/// </summary>
public interface IToolbarButtonBase
{
}
