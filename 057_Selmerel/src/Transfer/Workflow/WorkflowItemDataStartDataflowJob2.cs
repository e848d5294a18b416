/*
 * Defines the RunDataflow2 item, which pairs the streamlined runtime container with a streamlined
 * output creator and runs through RunDataflowProcessor. It also exposes its state as
 * RunDataflow2ActionState: GetSchemaForAction returns that type's JSON schema, GetState returns
 * the current job path, and SetState validates JSON against the same shape before applying it.
 */
using Selmerel.Core;
using Newtonsoft.Json;
using NJsonSchema;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("RunDataflow2")]
public class WorkflowItemDataStartDataflowJob2 : WorkflowItemDataStartDataflowJobBase, ISupportMcpTool
{
    public WorkflowItemDataStartDataflowJob2()
        : base()
    {
        DataContainer = new FlowRuntimeDataContainerStreamlined(this, new DataflowRunOutputCreator(isStreamlined: true));
    }

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        return new RunDataflowProcessor(context, this);
    }


    public virtual string GetSchemaForAction()
    {
        JsonSchema schema = JsonSchema.FromType<RunDataflow2ActionState>();
        var jsonSchema = schema.ToJson();
        return jsonSchema;
    }

    public virtual object GetState()
    {
        // Only JobFilePath is filled; IsPushdown keeps its default of false.
        return new RunDataflow2ActionState
        {
            JobFilePath = JobFilePath.UncPath
        };
    }

    public virtual McpSetStateResponse SetState(string state)
    {
        try
        {
            var settings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Error
            };

            RunDataflow2ActionState mcpState = null;
            if (!string.IsNullOrWhiteSpace(state))
            {
                mcpState = JsonConvert.DeserializeObject<RunDataflow2ActionState>(state, settings);
            }

            // Empty or whitespace input, a JSON null, or a missing or blank JobFilePath is
            // reported as a properties error rather than a schema error.
            if (mcpState == null || string.IsNullOrWhiteSpace(mcpState.JobFilePath))
            {
                return McpSetStateResponse.CreateFailure(
                    new ErrorInfo(
                        "ValidationError",
                        "SetState failed: The provided state does not follow the required schema (JobFilePath is required).",
                        "JobFilePath is required but was null or empty"),
                    McpStateErrorType.Properties);
            }

            var originalState = GetState();

            // Only the job path is applied; a deserialized IsPushdown value is not used.
            JobFilePath.SetPath(mcpState.JobFilePath, true);

            return McpSetStateResponse.CreateSuccess(null);
        }
        catch (Exception ex)
        {
            return McpSetStateResponse.CreateFailure(
                new ErrorInfo(
                    "DeserializationError",
                    "SetState failed: The provided state does not follow the required schema. " + ex.Message,
                    ex.ToString()),
                McpStateErrorType.Schema);
        }
    }
}
