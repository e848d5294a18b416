namespace Selmerel.Core;

/// <summary>
/// An object that implements this interface knows how to interact with the database
/// </summary>
public interface IMetaElementWithCoreDbType
{
    /// <summary>
    /// Defines the Core Database type of the element
    /// </summary>
    CoreDbType CoreDbType { get; set; }
}
