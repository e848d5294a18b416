namespace Selmerel.Transfer;
/// <summary>
/// Used to mark components that can validate input data to mark records with error status.
/// </summary>
public interface ISupportDoNotProcessRecordsWithErrors
{
    /// <summary>
    /// When true, records marked with errors are skipped.
    /// </summary>
    bool DoNotProcessRecordsWithErrors { get; set; }
}
