/*
 * A flow item in an AI agent graph that starts a dataflow job. Its settings live in a wrapped
 * WorkflowItemDataStartDataflowJob2, and the path, parameter, server and port properties all
 * forward to it. Setting FilePath runs PopulateStateIfEmpty again. When the path is non-empty,
 * that rebuilds StateLayout from the wrapped job's inbound and outbound meta as two record
 * layouts, "Input" and "Output". CreateProcessor hands execution to
 * AiFlowItemDataRunDataflowProcessor, which reads the same wrapped object.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes
{
    /// <summary>
    /// Represents the data for a flow item that executes a dataflow job via RunflowJobCreator.
    /// </summary>
    [FlowTemplateName("AiRunDataflow")]
    public class AiFlowItemDataRunDataflow : AiFlowItemData, IProvidesEditFile, IFlowItemDataStartJob, IHasWaitForExecution
    {
        /// <summary>
        /// Every forwarding property below reads and writes this object. Replacing it therefore
        /// swaps all settings at once. It is also the object the processor passes to
        /// RunflowJobCreator.
        /// </summary>
        public WorkflowItemDataStartDataflowJob2 WorkflowItemDataStartDataflowJob { get; set; } = new WorkflowItemDataStartDataflowJob2();

        /// <summary>
        /// Runs the base population first. The layout is built only when a file path is set, so a
        /// null or empty path leaves the base state as it is.
        /// </summary>
        protected override void PopulateStateIfEmpty()
        {
            base.PopulateStateIfEmpty();

            if (string.IsNullOrEmpty(FilePath))
                return;
            
            // A null context is passed because BuildLayout never reads its context argument.
            BuildLayout(null);
        }

        /// <summary>
        /// AiRunFlowProcessor reads this through IHasWaitForExecution. When it is true, the node
        /// awaits the started job's result and stores that output as node state.
        /// </summary>
        public bool WaitForExecution { get; set; } = true;
        public override bool AllowInboundLinks => true;
        public override bool AllowOutboundLinks => true;
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.WorkflowAction;

        internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
        {
            return new AiFlowItemDataRunDataflowProcessor(context, context.GetNode(nodeName));
        }

        public string FilePath
        {
            get => WorkflowItemDataStartDataflowJob.FilePath;
            set
            {
                // The path is stored before repopulating because BuildLayout reads FilePath back
                // through this property to check that the file exists.
                WorkflowItemDataStartDataflowJob.FilePath = value;
                PopulateStateIfEmpty();
            }
        }

        public FlowDocumentParameterInfo ParameterInfo
        {
            get => WorkflowItemDataStartDataflowJob.ParameterInfo;
            set => WorkflowItemDataStartDataflowJob.ParameterInfo = value;
        }

        public SharedResourceFilePath JobFilePath
        {
            get => WorkflowItemDataStartDataflowJob.JobFilePath;
            set => WorkflowItemDataStartDataflowJob.JobFilePath = value;
        }

        public string ServerName
        {
            get => WorkflowItemDataStartDataflowJob.ServerName;
            set => WorkflowItemDataStartDataflowJob.ServerName = value;
        }

        public int ServerPort
        {
            get => WorkflowItemDataStartDataflowJob.ServerPort;
            set => WorkflowItemDataStartDataflowJob.ServerPort = value;
        }

        public override bool RefreshEnabled => true;

        /// <summary>
        /// No building modes are advertised and layout changes are disallowed. The layout comes
        /// only from BuildLayout, driven by the target job's meta.
        /// </summary>
        public override LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.None;

        public override bool CanChangeLayout => false;
        
        /// <summary>
        /// Returns without touching StateLayout when the file is missing or fails to load, so the
        /// earlier layout is kept. The loaded document only serves as a presence check; the fields
        /// come from the wrapped job's meta. Any exception is swallowed. If one happens after the
        /// Clear below, StateLayout is left without the new layouts.
        /// </summary>
        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            try
            {
                if (!FilePath.FileExists())
                {
                    return;
                }

                var document = new DataflowPersister().LoadXmlFromFile(FilePath);
                if (document == null)
                {
                    return;
                }

                // Clearing first means the two layouts added at the end replace earlier ones
                // instead of adding to them.
                StateLayout.Referenced.Clear();
                
                var inLayout = new RecordLayout { Name = "Input" };

                // Referenced slot 0 of the inbound meta is read as the input object. If it is not
                // an IMetaObject, the Input layout gets no fields but is still added.
                if (WorkflowItemDataStartDataflowJob.InboundMeta.Referenced[0] is IMetaObject inboundMetaObject)
                {
                    // Strip the '$' prefix of global variables before adding to layout
                    foreach (var element in inboundMetaObject.Elements.OfType<IMetaElement>())
                    {
                        // Example: "$Customer" becomes "Customer" and "Customer" stays unchanged.
                        // Only one leading '$' is removed.
                        var name = element.Name.StartsWith("$") ? string.Concat(element.Name.Skip(1)) : element.Name;
                        inLayout.AddField(name, element.DataType, null, null);
                    }
                }

                // Referenced slot 1 of the outbound meta supplies the output fields. Their names
                // keep any '$' prefix.
                var outboundMetaObject = WorkflowItemDataStartDataflowJob.OutboundMeta.Referenced[1];
                var outLayout = new RecordLayout { Name = "Output" };

                if (outboundMetaObject != null)
                {
                    // Output layout should see all fields (including globals) for downstream mapping
                    foreach (var element in outboundMetaObject.Elements.OfType<IMetaElement>())
                    {
                        outLayout.AddField(element.Name, element.DataType, null, null);
                    }
                }

                // Input is added before Output, and both are added even when they have no fields.
                StateLayout.Referenced.Add(inLayout);
                StateLayout.Referenced.Add(outLayout);
            }
            catch (Exception)
            {
                // Ignore errors when building layout.
            }
        }
    }
}
