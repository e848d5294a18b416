using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

/// <summary>
/// Represents an interface to support command parameters.
/// </summary>
public interface ISupportsCommandParameters
{
    /// <summary>
    /// AtlSourceActionParameters *parameters*
    /// </summary>
    AtlSourceActionParameters Parameters { get; }
}
