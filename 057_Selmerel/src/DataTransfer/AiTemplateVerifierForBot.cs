/*
 * Extends the template check for deployment to a bot channel: after the Python check, each listed
 * function whose bare name matches an additional function definition on the MCP method handler
 * instance is reported as not deployable for that channel. An embedded server skips this function
 * check.
 */
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts.Chat;
using static Selmerel.DataTransfer.McpMethodHandler;

namespace Selmerel.DataTransfer;

public class AiTemplateVerifierForBot : AiTemplateVerifier
{
    readonly BotChannel _botChannel;

    public AiTemplateVerifierForBot(AiTemplateDocument document, BotChannel botChannel) : base(document)
    {
        _botChannel = botChannel;
    }

    public override void Verify()
    {
        base.Verify();

        if (JaldaLinContext.IsEmbeddedServer())
        {
            return;
        }

        var functions = _document.Template.Functions;

        foreach (var function in functions)
        {
            // "srv.tool" is checked as "tool", "a.b.c" as "b", and a name without a dot is used
            // whole.
            var splitAtDot = function.Split('.');
            var functionName = splitAtDot.Length > 1 ? splitAtDot[1] : splitAtDot[0]; 
            
            if (Instance.AdditionalFunctionDefinitions.Any(f => f.Name == functionName))
            {
                AddError(function, "{0} is a client mcp and cannot be deployed for {1}.", function, _botChannel);
            }
        }
    }
}
