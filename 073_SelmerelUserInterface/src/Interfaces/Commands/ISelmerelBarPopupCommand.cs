namespace Selmerel.UserInterface.Interfaces.Commands;

/// <summary>
/// A command that opens a popup; the deep searches go down through its default links.
/// </summary>
public interface ISelmerelBarPopupCommand : ISelmerelBarCommand, IHasDefaultCommandLinks
{
}
