namespace Selmerel.IDE;

/// <summary>
/// Marks a command that IdeManagerWpf leaves out of its command list.
/// </summary>
public interface IDontAddToList
{
}
