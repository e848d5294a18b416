/*
 * Handles the built-in ShowOutputToUser call by sending the Message argument to the session as an
 * assistant message tagged with the node name; no tool result is set here.
 */
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.AI.Tools;

internal class OutputExecuter: BuiltInFunctionExecuter
{
    protected readonly string _nodeName;
    protected override string BuiltInFunctionName => "ShowOutputToUser";
    
    public OutputExecuter(AiAgentSession session, string nodeName) : base(session)
    {
        _nodeName = nodeName;
    }

    public override Task Execute(FunctionDefinition function)
    {
        var response = function.Parameters.First(p => p.Name == "Message");
        
        // Blocks on the send, so the message is delivered, or its exception thrown, before the
        // completed task is returned.
        Session.SendOutputMessage(response.Value.ToString(), MessageSource.Assistant, _nodeName).GetAwaiter().GetResult();
        
        return Task.CompletedTask;
    }
}
