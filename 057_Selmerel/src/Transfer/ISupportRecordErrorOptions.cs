namespace Selmerel.Transfer;

/// <summary>
/// Used to mark components that can validate input data to mark records with error status.
/// </summary>
public interface ISupportRecordErrorOptions
{
    /// <summary>
    /// Clears errors that came in with each record.
    /// </summary>
    bool ClearIncomingRecordErrors { get; set; }

    /// <summary>
    /// Keeps default values when incoming values are null.
    /// </summary>
    bool DoNotOverwriteDefaultsWithNullValues { get; set; }
}
