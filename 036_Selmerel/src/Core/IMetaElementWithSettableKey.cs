namespace Selmerel.Core;

public interface IMetaElementWithSettableKey : IMetaElementWithKey
{
    /// <summary>
    /// Indicates that the row is a primary key
    /// </summary>
    new bool IsPrimaryKey { get; set; }
}
