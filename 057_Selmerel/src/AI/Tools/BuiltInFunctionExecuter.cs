/*
 * Base class for built-in function executers; each one names the function it serves.
 */
using Selmerel.Transfer.AiAgent;

namespace Selmerel.AI.Tools;

internal abstract class BuiltInFunctionExecuter(AiAgentSession session) : FunctionExecuterBase(session)
{
    protected abstract string BuiltInFunctionName { get; }
}
