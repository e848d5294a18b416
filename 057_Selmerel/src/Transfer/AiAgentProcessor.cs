/*
 * Runs each inbound record through a separate agent flow: the record's fields become the flow's
 * "Input" parameters, the flow is queued on the host as a child job of the current process, and
 * the call blocks until that job exits. The outbound record keeps a copy of the input at reference
 * 0 and, when the job returned variables, the agent's state at reference 1. Process reads Host and
 * ProcessId from Context, which the two-argument constructor sets.
 */
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

internal class AiAgentProcessor : AsyncSetProcessorBase
{
    public AiAgentProcessor(string name) : base(name)
    {
    }

    public DataflowItemDataAiAgent DataflowItemDataAiAgent { get; }

    public AiAgentProcessor(DataflowRuntimeContext context, DataflowItemDataAiAgent dataflowItemDataAiAgent)
        : base(dataflowItemDataAiAgent.Name)
    {
        Context = context;
        DataflowItemDataAiAgent = dataflowItemDataAiAgent;
    }

    /// <summary>
    /// Runs the agent flow as a queued server job with the inbound record's fields as its "Input"
    /// parameters, and completes the task with the inbound record and the agent's output state,
    /// the two references of the step's layout.
    /// </summary>
    public override void Process(IDataflowTask task)
    {
        var path = DataflowItemDataAiAgent.AgentFilePath.UncPath;
        var input = (CDataObject)task.Mapped.GetReferenced(0);
        // Each field of the inbound record becomes one parameter holding its value as text; a null
        // field value stays null.
        var parameters = input.NameValues
            .Select(kv => (MappedParameter)new MappedParameterInfo { ObjectName = "Input", ParameterName = kv.Key, Value = kv.Value?.ToString() })
            .ToList();

        var job = new Job(FlowDocument.Load(path, null), path)
        {
            Host = Context.Host,
            UserInfo = UserInfo.CurrentUser,
            MappedParametersXml = XmlConverter.ClassObjectToXml(parameters),
            ParentId = Context.ProcessId,
        };

        var processId = Context.Host.StartJobViaQueueMessage(job);
        var exitInfo = new WaitForFlowExecution(Context.Host, processId).WaitForExit().GetAwaiter().GetResult();
        if (exitInfo?.ErrorInfo != null)
        {
            // An error reported by the child flow ends this step with that message instead of
            // completing the task.
            throw new InvalidOperationException(exitInfo.ErrorInfo.Message);
        }

        var output = new RecordObject(DataflowItemDataAiAgent.OutboundMeta);
        output.SetReferenced(new RecordObject(input), 0);
        if (!string.IsNullOrWhiteSpace(exitInfo?.RawInputOutputVariablesJson))
        {
            var agentOutput = new RecordObject(output.Meta.Referenced[1]);
            JsonSerializer.Deserialize<AgentStateData>(exitInfo.RawInputOutputVariablesJson)!.Referenced[1].UpdateDataObjectWithState(agentOutput);
            output.SetReferenced(agentOutput, 1);
        }

        RaiseTaskCompleted(output);
    }
}
