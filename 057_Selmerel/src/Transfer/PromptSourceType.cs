using System;

namespace Selmerel.Transfer;

/// <summary>
/// Specifies the source type for the prompt.
/// </summary>
public enum PromptSourceType
{
    /// <summary>
    /// The result from a previous prompt is used
    /// as an input to this prompt.
    /// </summary>
    ResultPrompt,

    /// <summary>
    /// An object is used as the source for the prompt.
    /// An object can be a field, a record or any other
    /// future entity like a region.
    /// </summary>
    Object
}
