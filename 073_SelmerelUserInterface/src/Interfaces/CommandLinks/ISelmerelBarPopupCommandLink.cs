namespace Selmerel.UserInterface.Interfaces.CommandLinks;

/// <summary>
/// A link to a command that opens a popup of links.
/// </summary>
public interface ISelmerelBarPopupCommandLink : ISelmerelBarCommandLink
{
}
