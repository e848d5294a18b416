namespace Selmerel.Transfer;

/// <summary>
///     Describes what to do with the clipboard contents.
/// </summary>
public enum ClipboardOperation
{
    /// <summary>
    /// Cut differs from Copy in that the source is removed after the paste.
    /// </summary>
    Copy,
    Cut
}
