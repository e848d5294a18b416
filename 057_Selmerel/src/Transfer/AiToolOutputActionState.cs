/*
 * Holds the list of output field states for an AI tool.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer;

public class AiToolOutputActionState
{
    public List<AiToolOutputFieldState> Fields { get; set; } = new();
}
