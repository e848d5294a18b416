/*
 * Runs a workflow artifact as a tool and returns its output. Call arguments become mapped Input
 * parameters serialized to XML on a job, the job is queued, and the call waits for the process to
 * exit. The monitoring result is turned into the workflow's output object and serialized as JSON;
 * when no monitoring info or no data object comes back, the process id is returned instead.
 */
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using Func = System.Func<string, string>;
using Job = Selmerel.Transfer.Server.Job;
using DataflowDataObject = Selmerel.Core.DynamicDataObject;

namespace Selmerel.AI.Tools;

internal class WorkflowExecuter: ArtifactExecuterBase
{
    private FlowDocument? _workflow;

    protected FlowDocument Workflow =>
        _workflow ??= (WorkflowDocument2)Archive.LoadFlowDocument(CatalogArtifact.FilePath.UncPath);

    public WorkflowExecuter(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) : base(catalogArtifact, session)
    {
    }
        
    public override CatalogArtifactType ArtifactType => CatalogArtifactType.Workflow;
    
    public override async Task Execute(FunctionDefinition function)
    {
        var parameters = new List<MappedParameterInfo>();

        foreach (var parameter in function.Parameters)
        {
            // This argument carries the model's reason for the call, not workflow input, so it is
            // not mapped.
            if(parameter.Name == "McpToolCallReason")
                continue;

            // Every argument is mapped onto the object named Input under its own name; a null
            // value stays null.
            var info = new MappedParameterInfo
            {
                ObjectName = "Input",
                ParameterName = parameter.Name,
                Value = parameter.Value?.ToString()
            };

            parameters.Add(info);
        }

        var job = new Job(Workflow, CatalogArtifact.FilePath.UncPath)
        {
            ArchivePath = Deployment.ClusterArchiveFilePath,
            MappedParametersXml = XmlConverter.ClassObjectToXml(parameters)
        };

        // The job goes through the queue, and the returned process id is what the waiter polls.
        long processId = Host.StartJobViaQueueMessage(job);
        var waiter = new WaitForFlowExecution(Host, processId);

        var jobMonitoringInfo = await waiter.WaitForExit();
        if (jobMonitoringInfo == null)
        {
            // Returning the process id still gives the model a handle when no monitoring info is
            // available.
            ToolCallResult = processId.ToString();
            return;
        }

        var startJobInfo = new WorkflowItemDataStartWorkflowJob2
        {
            FilePath = CatalogArtifact.FilePath.UncPath
        };

        // The start-workflow item data, given only the file path, builds the workflow's output
        // from the monitoring info.
        var output = startJobInfo.CreateOutput(jobMonitoringInfo);
        
        if (output is not CDataObject cObject)
        {
            ToolCallResult = processId.ToString();
            return;
        }
        
        // Wrapping in the dynamic data object gives a serializable state that System.Text.Json can
        // write as the tool result.
        var dataflowObject = new DataflowDataObject(cObject);

        var state = dataflowObject.ToSerializableState();

        ToolCallResult = JsonSerializer.Serialize(state);
    }

}
