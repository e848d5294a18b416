namespace Selmerel.Core;

/// <summary>
/// Represents a name to be used only in S/QL Statements
/// </summary>
public interface IMetaElementWithDbDataTypeName
{
    /// <summary>
    /// Represents a name to be used only in S/QL Statements
    /// </summary>
    string DbDataTypeName { get; set; }
}
