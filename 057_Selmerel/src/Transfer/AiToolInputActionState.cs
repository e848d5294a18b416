/*
 * Holds the list of input field states for an AI tool.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer;

public class AiToolInputActionState
{
    public List<AiToolInputFieldState> Fields { get; set; } = new();
}
