namespace Selmerel.Core;

public interface IMetaElementWithKey : IMetaElement
{
    /// <summary>
    /// Indicates that the row is a primary key
    /// </summary>
    bool IsPrimaryKey { get; }
}
