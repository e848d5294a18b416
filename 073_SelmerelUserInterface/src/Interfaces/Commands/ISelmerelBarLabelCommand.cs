namespace Selmerel.UserInterface.Interfaces.Commands;

/// <summary>
/// A command shown as a label, whose text cannot be clicked.
/// </summary>
public interface ISelmerelBarLabelCommand : ISelmerelBarCommand
{
}
