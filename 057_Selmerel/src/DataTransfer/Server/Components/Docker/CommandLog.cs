namespace Selmerel.DataTransfer.Server.Components.Docker;

/// <summary>
///		To enable and disable logging based on bool value.
/// </summary>
public enum CommandLog
{
    /// <summary>
    /// Enable is the zero value, so an unset value leaves logging on.
    /// </summary>
    Enable,
    Disable
}
