namespace Selmerel.UserInterface.Interfaces.Containers;

/// <summary>
/// Marks a container that holds a menu bar wrapper.
/// </summary>
public interface IMenuBarContainer
{
}
