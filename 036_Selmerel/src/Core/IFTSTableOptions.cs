namespace Selmerel.Core;

/// <summary>
/// Provider-specific options for creating a full-text index table.
/// </summary>
public interface IFTSTableOptions
{
}
