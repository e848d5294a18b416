/*
 * Sends one LLM request on behalf of an agent node. First it gathers the filtered function list:
 * the template's own functions, plus the global master prompt's functions when the state node's
 * toggle is on. It then picks a structured-output layout and resolves the system prompt, builds
 * the message thread, and reports the context text and tool JSON to session listeners before
 * calling the model. The global template is parsed from configuration XML, with tenant settings
 * taking priority over the current server's.
 */
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Core.AI;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.Transfer.AiAgent.Utils;
using Selmerel.Transfer.Server.Interaction;

namespace Selmerel.Transfer.AiAgent;

internal abstract class AiLlmCallProcessorBase(AiProcessContext context, AiAgentNode node)
    : AiAgentProcessorWithTextTemplate(context, node)
{
    protected abstract AiTemplate Template { get; }

    protected async Task<LLMCompletionResponse> GetLlmResponse(AiAgentSession session, LlmCallProcessMode mode)
    {
        var tools = await GetFunctions(session);
        // A layout is passed only when the template's LLM returns structured output; otherwise
        // null asks for plain completion.
        var layout = Template.Llm.ReturnsStructuredOutput ? Template.Layout : null;
        var systemPrompt = await ProcessSystemPrompt(session);

        var llmThread = new LlmThread(session, Node.Name, Template, systemPrompt);
        var messages = (await llmThread.GetMessages()).ToArray();

        // Listeners get only messages with non-blank content, each shown as "role : content",
        // joined by blank lines; two messages give "r1 : a\n\nr2 : b".
        await session.Listeners.OnSendContextToLlm(session, Node.Name, string.Join("\n\n",
            messages.Where(m => !string.IsNullOrWhiteSpace(m.Content))
                .Select(m => m.Role + " : " + m.Content)));

        await session.Listeners.OnSendingToolsToLlm(session, Node.Name,
            JsonSerializer.Serialize(tools.Select(m => m.ToTool())));
        var response = await session.GetLlmResponse(Template.Llm, [..messages], tools, layout);

        // This links the response to the last message sent; Last throws if the thread yields no
        // messages.
        response.ParentInteractionId = messages.Last().Id;

        return response;
    }

    private async Task<FunctionDefinition[]> GetFunctions(AiAgentSession session)
    {
        IEnumerable<string> templateFunctions = Template.Functions;

        bool useClusterMasterPrompt = GetUseClusterMasterPromptFromPropertiesNode(session);
        if (useClusterMasterPrompt)
        {
            var globalTemplate = GetGlobalMasterPromptTemplate();
            var globalFunctions = globalTemplate?.Functions ?? [];
            // Global functions go after the template's functions; nothing here removes names that
            // appear in both lists.
            templateFunctions = templateFunctions.Concat(globalFunctions);
        }

        return await Utils.AiAgentFunctionHelper.GetFilteredFunctions(session, templateFunctions);
    }

    /// <summary>
    /// When the toggle is on in the agent's AI Properties node and a master prompt template is
    /// defined in Tenant Settings, the global template's text is prepended to the resolved
    /// per-node template text in session.SystemPrompt.
    /// </summary>
    private async Task<LlmInteraction?> ProcessSystemPrompt(AiAgentSession session)
    {
        // With no state item there is no system prompt, so null is returned.
        if (session.Document.StateItem == null) return null;

        var node = session.Context.GetNode(session.Document.StateItem.Name);
        var builder = new AiTemplateTextBuilder(node);
        var template = await builder.ResolveTemplate(session);

        // An unresolved template also means no system prompt, and session.SystemPrompt is left
        // untouched.
        if (template.ResolvedText is null) return null;

        // When the session has no system prompt object, nothing is written and the null is
        // returned below.
        if (session.SystemPrompt != null)
        {
            string content = template.ResolvedText;

            bool useClusterMasterPrompt = GetUseClusterMasterPromptFromPropertiesNode(session);
            if (useClusterMasterPrompt)
            {
                var globalTemplate = GetGlobalMasterPromptTemplate();
                if (!string.IsNullOrWhiteSpace(globalTemplate?.Text))
                {
                    // A global text "A" and a node text "B" give "A\n\nB"; blank global text
                    // leaves "B" alone.
                    content = globalTemplate.Text + "\n\n" + content;
                }
            }

            // This overwrites the shared session prompt object on every call, so the latest
            // resolved text replaces earlier content.
            session.SystemPrompt.Content = content;
        }

        return session.SystemPrompt;
    }

    /// <summary>
    /// Reads the "Use AI Agent Master Prompt" toggle from the agent's AI Properties node.
    /// Returns false when the session has no AI Properties node.
    /// </summary>
    private bool GetUseClusterMasterPromptFromPropertiesNode(AiAgentSession session)
    {
        if (session?.Document?.StateItem == null) return false;

        var aiNode = session.Context.GetNode(session.Document.StateItem.Name);
        var state = aiNode?.ItemData as AiFlowItemDataState;
        // This is also false when the node's data is not an AiFlowItemDataState.
        return state != null && state.Template.UseClusterMasterPrompt;
    }

    private static AiTemplate? GetGlobalMasterPromptTemplate()
    {
        // Tenant-specific configuration is tried first; the current server's configuration is used
        // only when that lookup yields null.
        var generalConfigurations = JaldaLinContext
                .GetInstance(TenantContext.TenantName)?.GeneralConfigurations
            ?? JaldaLinContext.Client.Servers.Current?.GeneralConfigurations;

        string? xml = generalConfigurations?.GlobalMasterPromptTemplate;

        if (string.IsNullOrWhiteSpace(xml)) return null;

        try
        {
            return XmlConverter.XmlToClassObject<AiTemplate>(xml);
        }
        catch
        {
            return null;
        }
    }
}
