/*
 * Carries a list of category strings.
 */
using System.Collections.Generic;

namespace Selmerel.DataTransfer.AIFeatures;

public class PromptResponse
{
    /// <summary>
    /// Starts as an empty list, so reading it never hits null unless reassigned.
    /// </summary>
    public List<string> Categories { get; set; } = new();
}
