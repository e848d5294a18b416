namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Marks a layout page that edits the source layout (IDestinationLayoutPage marks the destination's).
/// </summary>
internal interface ISourceLayoutPage : ILayoutPage
{
}
