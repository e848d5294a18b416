/*
 * Handles GetUserInput: shows the Message argument as OutputExecuter does, then returns an
 * argument value.
 */
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.AI.Tools;

internal class InputExecuter: OutputExecuter
{
    protected override string BuiltInFunctionName => "GetUserInput";
    
    public InputExecuter(AiAgentSession session, string nodeName) : base(session, nodeName)
    {
    }

    public override Task Execute(FunctionDefinition function)
    {
        // The base call blocks until the message is sent, so its returned task is already
        // complete.
        base.Execute(function);
        // Takes the first parameter whatever its name; a null value gives a null result.
        ToolCallResult = function.Parameters.First().Value?.ToString();
        return Task.CompletedTask;
    }
}
