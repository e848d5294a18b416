/*
 * A flow item in an AI agent graph that starts a workflow job, built the same way as the dataflow
 * variant. Settings are kept in a wrapped WorkflowItemDataStartWorkflowJob2, and the path,
 * parameter, server and port properties forward to it. Changing FilePath rebuilds StateLayout into
 * "Input" and "Output" record layouts from the wrapped job's meta. Execution goes to
 * AiFlowItemDataRunWorkflowProcessor, which reads the same wrapped object.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Workflow;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes
{
    [FlowTemplateName("AiRunWorkflow")]
    public class AiFlowItemDataRunWorkflow : AiFlowItemData, IFlowItemDataStartJob, IProvidesEditFile, IHasWaitForExecution
    {
        /// <summary>
        /// All forwarding properties and the processor use this one object, so replacing it changes
        /// every setting together.
        /// </summary>
        public WorkflowItemDataStartWorkflowJob2 WorkflowItemDataStartWorkflowJob { get; set; } = new WorkflowItemDataStartWorkflowJob2();

        /// <summary>
        /// The base population always runs. The layout is rebuilt only when FilePath is non-empty.
        /// </summary>
        protected override void PopulateStateIfEmpty()
        {
            base.PopulateStateIfEmpty();

            if (string.IsNullOrEmpty(FilePath))
                return;
            
            BuildLayout(null);
        }
        
        /// <summary>
        /// Defaults to true. The processor then waits for the started workflow and stores its
        /// output as this node's state.
        /// </summary>
        public bool WaitForExecution { get; set; } = true;
        public override bool AllowInboundLinks => true;
        public override bool AllowOutboundLinks => true;
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.WorkflowAction;

        public FlowDocumentParameterInfo ParameterInfo
        {
            get => WorkflowItemDataStartWorkflowJob.ParameterInfo;
            set => WorkflowItemDataStartWorkflowJob.ParameterInfo = value;
        }
        
        public SharedResourceFilePath JobFilePath
        {
            get => WorkflowItemDataStartWorkflowJob.JobFilePath;
            set => WorkflowItemDataStartWorkflowJob.JobFilePath = value;
        }

        public string ServerName
        {
            get => WorkflowItemDataStartWorkflowJob.ServerName;
            set => WorkflowItemDataStartWorkflowJob.ServerName = value;
        }
        
        public int ServerPort
        {
            get => WorkflowItemDataStartWorkflowJob.ServerPort;
            set => WorkflowItemDataStartWorkflowJob.ServerPort = value;
        }
        
        public string FilePath
        {
            get => WorkflowItemDataStartWorkflowJob.FilePath;
            set
            {
                // The path must be stored before PopulateStateIfEmpty, since BuildLayout reads it
                // back to check the file.
                WorkflowItemDataStartWorkflowJob.FilePath = value;
                PopulateStateIfEmpty();
            }
        }
        
        public override bool RefreshEnabled => true;

        public override LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.None;

        public override bool CanChangeLayout => false;
        
        /// <summary>
        /// A missing file or a null load returns early and keeps the previous layout. The workflow
        /// document itself is not read further; the fields come from the wrapped job's inbound and
        /// outbound meta. All exceptions are swallowed.
        /// </summary>
        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            try
            {
                if (!FilePath.FileExists())
                {
                    return;
                }

                var persister = new WorkflowPersister();
                WorkflowDocumentBase document = persister.LoadXmlFromFile(FilePath);
                if (document == null)
                {
                    return;
                }

                StateLayout.Referenced.Clear();
                
                var inLayout = new RecordLayout { Name = "Input" };

                // Slot 0 of the inbound meta feeds the Input fields. Any other object type leaves
                // Input empty but still added.
                if (WorkflowItemDataStartWorkflowJob.InboundMeta.Referenced[0] is IMetaObject inboundMetaObject)
                {
                    foreach (var element in inboundMetaObject.Elements.OfType<IMetaElement>())
                    {
                        // One leading '$' is stripped, so "$Total" becomes "Total" while "Total"
                        // is unchanged.
                        var name = element.Name.StartsWith("$") ? string.Concat(element.Name.Skip(1)) : element.Name;
                        inLayout.AddField(name, element.DataType, null, null);
                    }
                }

                // Slot 1 of the outbound meta feeds Output, and its names are kept exactly,
                // including any '$'.
                var outboundMetaObject = WorkflowItemDataStartWorkflowJob.OutboundMeta.Referenced[1];
                var outLayout = new RecordLayout { Name = "Output" };

                if (outboundMetaObject != null)
                {
                    foreach (var element in outboundMetaObject.Elements.OfType<IMetaElement>())
                    {
                        outLayout.AddField(element.Name, element.DataType, null, null);
                    }
                }

                // The Clear above plus these two Adds leave exactly Input then Output when the
                // method runs to the end.
                StateLayout.Referenced.Add(inLayout);
                StateLayout.Referenced.Add(outLayout);
            }
            catch (Exception)
            {
                // Ignore errors when building layout.
            }
        }

        /// <summary>
        /// Resolves the graph node by name so that the processor works with that node in this
        /// context.
        /// </summary>
        internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
        {
            return new AiFlowItemDataRunWorkflowProcessor(context, context.GetNode(nodeName));
        }
    }
}
