namespace Selmerel.Transfer;

/// <summary>
/// Interface for actions supporting autologging
/// </summary>
public interface ISupportsAutoLog
{
    /// <summary>
    /// Turns automatic logging on or off for the action.
    /// </summary>
    bool AutoLog { get; set; }
}
