namespace Selmerel.Core;

/// <summary>
/// A member of a meta type: the common base of element, object and collection members.
/// </summary>
public interface IMetaMember
{
}
