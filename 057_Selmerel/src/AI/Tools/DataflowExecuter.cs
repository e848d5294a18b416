/*
 * Runs an ETL dataflow artifact as a tool call. The model's arguments become flat Input
 * parameters, and a job is started through the host queue with the deployment's archive path.
 * Execute awaits the job's exit. The exit info is turned into a data object through the
 * start-dataflow-job workflow item and serialized as the result. When there is no exit info or no
 * data object, the process ID is returned instead.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;

namespace Selmerel.AI.Tools
{
    internal class DataflowExecuter : ArtifactExecuterBase
    {
        private FlowDocument _dataflow;
        protected FlowDocument Dataflow => _dataflow ??= (DataflowDocument)Archive.LoadFlowDocument(CatalogArtifact.FilePath.UncPath);

        public DataflowExecuter(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) : base(catalogArtifact, session)
        {
        }

        public override CatalogArtifactType ArtifactType => CatalogArtifactType.ETLDataflow;

        public override async Task Execute(FunctionDefinition function)
        {
            var mappedParameters = new List<MappedParameterInfo>();
            foreach (var functionParameter in function.Parameters)
            {
                // The MCP reason argument is not a dataflow input; every other argument is passed
                // as text, with no nesting.
                if (functionParameter.Name == Selmerel.Core.AI.AiConstants.McpToolCallReasonParameter)
                    continue;

                var mappedParameter = new MappedParameterInfo()
                {
                    ObjectName = "Input",
                    ParameterName = functionParameter.Name,
                    Value = functionParameter.Value?.ToString(),
                };

                mappedParameters.Add(mappedParameter);
            }

            // ArchivePath points the job at the same deployment cluster archive that supplied the
            // flow document.
            var job = new Job(Dataflow, CatalogArtifact.FilePath.UncPath)
            {
                ArchivePath = Deployment.ClusterArchiveFilePath,
                MappedParametersXml = XmlConverter.ClassObjectToXml(mappedParameters),
            };

            var processId = Host.StartJobViaQueueMessage(job);
            var exitTask = new WaitForFlowExecution(Host, processId);
            var exitInfo = await exitTask.WaitForExit();
            if (exitInfo == null)
            {
                ToolCallResult = processId.ToString();
                return;
            }

            // The workflow item is used only for its CreateOutput conversion, with FilePath set to
            // this artifact's path.
            var startJobOutput = new WorkflowItemDataStartDataflowJob2()
            {
                FilePath = CatalogArtifact.FilePath.UncPath
            };

            if (startJobOutput.CreateOutput(exitInfo) is not CDataObject cData)
            {
                ToolCallResult = processId.ToString();
                return;
            }

            var dynamicData = new DynamicDataObject(cData);


            // The wrapped data is serialized through ToSerializableState so the model receives
            // plain JSON.
            ToolCallResult = JsonSerializer.Serialize(dynamicData.ToSerializableState());
        }
    }
}
