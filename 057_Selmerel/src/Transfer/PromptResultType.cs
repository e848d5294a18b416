namespace Selmerel.Transfer;

/// <summary>
/// Only plain text results are defined so far.
/// </summary>
public enum PromptResultType
{
    /// <summary>
    /// Plain text will be emitted from this result prompt.
    /// </summary>
    Text
}
