using System.Reflection;

namespace Selmerel.IDE;

/// <summary>
/// Represents a list of standard commands.
/// </summary>
public class StandardCommandList : CommandList
{
    /// <summary>
    /// Creates a new instance of StandardCommandList class.
    /// </summary>
    public StandardCommandList()
    {
        // Loads every concrete StandardCommand in this assembly as soon as the list is
        // constructed.
        InstantiateCommands(Assembly.GetExecutingAssembly(),typeof(StandardCommand));
    }
}
