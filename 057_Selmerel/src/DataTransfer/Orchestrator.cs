namespace Selmerel.DataTransfer;

/// <summary>
/// Provides information about the orchestrator type.
/// </summary>
public enum Orchestrator
{
    /// <summary>
    /// Represents the orchestrator specifically for finetuning mechanisms.
    /// </summary>
    Finetuning,
    /// <summary>
    /// Represents the orchestrator specifically for deploying mechanisms.
    /// </summary>
    Deployment
}
