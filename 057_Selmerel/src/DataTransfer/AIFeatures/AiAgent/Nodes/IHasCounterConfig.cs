/*
 * Declares the settable counter settings a named item exposes: start value, increment step and
 * maximum iterations.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

internal interface IHasCounterConfig:INamed
{
    public int IncrementBy { get; set; }
    public int MaxIterations { get; set; }
    public int StartValue { get; set; }
}
