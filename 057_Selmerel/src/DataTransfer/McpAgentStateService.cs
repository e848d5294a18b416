/*
 * Exposes tools under the "Utility" name that let an AI agent read and replace the state data of
 * the current session's document, and search the functions available to it. Both state tools find
 * the state item on Session.Document and then look up its live object in Session.Context.State by
 * that item's name. Reading returns the serialized values together with a JSON schema built from
 * the item's layout. Writing parses JSON back into a record and hands it to Session.SetNodeState.
 * Session must be assigned before any tool runs, and failures come back as unsuccessful responses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.AiAgent.Utils;

namespace Selmerel.DataTransfer;

public class McpAgentStateService : McpServiceServer, IMcpInternalSessionService
{
    /// <summary>
    /// Assigned from outside through Session; holds the agent session whose document and context
    /// the state tools read, and which the search passes on.
    /// </summary>
    private Selmerel.Transfer.AiAgent.AiAgentSession _session;
    public AiAgentSession Session { get => _session; set => _session = value; }
    public override string ServiceName => "Utility";
    public override string Category => "Utility";

    /// <summary>
    /// Returns the current values and a schema for them, so the agent can build JSON that
    /// UpdateNodeState will accept; the state is sent as a JSON string and the schema as a
    /// JsonObject.
    /// </summary>
    [McpTool]
    public Task<McpToolResponse> GetNodeStateWithSchema()
    {
        try
        {
            AiFlowItemDataState state = Session.Document.StateItem;
            if (state == null)
                return Task.FromResult(new McpToolResponse() { Success = false, ErrorMessage = "State object does not exit!" });

            // An entry that is not a DynamicDataObject becomes null through `as`, and any
            // exception from the lookup is caught below.
            DynamicDataObject dynamicDataObject = Session.Context.State[state.Name] as DynamicDataObject;

            if (dynamicDataObject == null)
                return Task.FromResult(new McpToolResponse() { Success = false, ErrorMessage = "There seems to be an error." });

            AgentStateData serializableState = dynamicDataObject.ToSerializableState();
            // "object" is used as the type of the schema's root.
            JsonObject schema = BaseLayoutToSchema.Convert(state.Layout, "object");

            return Task.FromResult(new McpToolResponse() { Success = true, Result = new { state = serializableState.ToJson().ToJsonString(), schema = schema } });
        }
        catch (Exception ex)
        {
            return Task.FromResult(new McpToolResponse() { Success = false, ErrorMessage = ex.Message });
        }
    }
    
    [McpTool]
    public Task<McpToolResponse> UpdateNodeState(string serializedState)
    {
        try
        {
            AiFlowItemDataState state = Session.Document.StateItem;
            if (state == null)
                return Task.FromResult(new McpToolResponse() { Success = false, ErrorMessage = "State object does not exit!" });

            DynamicDataObject dynamicDataObject = Session.Context.State[state.Name] as DynamicDataObject;
            if (dynamicDataObject == null)
                return Task.FromResult(new McpToolResponse() { Success = false, ErrorMessage = "There seems to be an error." });

            // the data object that is maintained by the AI
            RecordObject updatedState = new RecordObject(dynamicDataObject.UnderlyingObject);
            // ConvertBack fills updatedState from the parsed JSON; invalid or null input makes
            // JsonNode.Parse throw, which the catch turns into an error message.
            BaseLayoutToSchema.ConvertBack(JsonNode.Parse(serializedState), updatedState);

            // If the JSON's keys did not match the layout, nothing is filled, and the existing
            // state is kept rather than replaced with an empty record.
            if (updatedState.AreAllValuesNullOrEmpty())
                return Task.FromResult(new McpToolResponse() { Success = false, ErrorMessage = "State did not update, maybe because schema was not followed." });
            // Stores the record under the same name it was read from.
            Session.SetNodeState(updatedState, state.Name);

            return Task.FromResult(new McpToolResponse() { Success = true, Result = "State updated successfully" });
        }
        catch (Exception ex)
        {
            return Task.FromResult(new McpToolResponse() { Success = false, ErrorMessage = ex.Message });
        }
    }

    /// <summary>
    /// Matching uses string.Contains, which is case-sensitive, so "sql" does not match a function
    /// named "SqlQuery"; a null Description or Category just counts as no match.
    /// </summary>
    [McpTool]
    public async Task<McpToolResponse> GetAllAvailableTools(string searchString)
    {
        if (string.IsNullOrWhiteSpace(searchString))
            return BuildErrorResponse("Search string cannot be empty.");
        
        try
        {
            List<FunctionDefinition> functionDefinitions = await AiAgentFunctionHelper.GetAllAvailableFunctions(Session);
            var result = functionDefinitions.Where<FunctionDefinition>(function =>
                function.Name.Contains(searchString)
                || function.Description?.Contains(searchString) == true
                || function.Category?.Contains(searchString) == true);

            var toolResult = new 
            {
                The_tools_found_and_named = result,
                Message = "The tools have been fetched"
            };

            return BuildSuccessResponse(toolResult);
        } catch(Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }
}
