// ReSharper disable once CheckNamespace

namespace Selmerel.Persistence;

/// <summary>
/// Result of checking whether a stored file's version can be used as is.
/// </summary>
public enum Compatibility
{
    Compatible,
    Maybe,
    NeedsUpgrade,
    Incompatiable
}
