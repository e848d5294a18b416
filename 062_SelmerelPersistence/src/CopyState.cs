// ReSharper disable once CheckNamespace

namespace Selmerel.Persistence;

/// <summary>
/// Progress and outcome of a copy operation.
/// </summary>
public enum CopyState
{
    None,
    Running,
    Completed,
    Error,
    Canceled,
}
