using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Persistence;
using System;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Abstraction for the "Run Workflow" flow action, for Run Workflow Legacy (old legacy) and Run Workflow 2 (new).
    /// </summary>
    public abstract class WorkflowItemDataStartWorkflowJobBase : WorkflowItemDataStartFlowJobBase, IFlowItemDataStartJob
    {
        /// <summary>
        /// Returns null when no path is set. Otherwise it loads the workflow and throws
        /// TransferException if it refers back to itself through a chain of child flows.
        /// </summary>
        public override FlowDocument LoadDocument()
        {
            if(string.IsNullOrWhiteSpace(JobFilePath.UncPath))
                return null;

            var persister = new WorkflowPersister(JobFilePath.Archive as IProjectContext);
            var doc = persister.LoadXmlFromFile(JobFilePath.UncPath, FileContext);

            // The runtime type of this action is passed to the circular dependency check.
            var flowDocumentType = GetType();

            var circularDependency = doc.HasCircularDependency(flowDocumentType, persister);
            if (circularDependency.Item1)
                throw new TransferException("{0} has circular dependency. Path {1}.".FormatWith(
                        JobFilePath.UncPath, circularDependency.Item2));

            return doc;
        }
    }

    /// <summary>
    /// Old Run Workflow action. It passes input fields as mapped parameters. It can work with Workflow or Workflow2.
    /// </summary>
    [FlowTemplateName("RunWorkflow")]
    public class WorkflowItemDataStartWorkflowJob : WorkflowItemDataStartWorkflowJobBase, IHasLegacyParameterForCompatibility
    {
        public WorkflowItemDataStartWorkflowJob()
        {
            // The legacy container names the inbound object after the referenced flow, and its
            // output creator is given false.
            DataContainer = new FlowRuntimeDataContainerLegacy(this, new WorkflowRunOutputCreator(false));
        }

        public override bool IsDeprecated => true;

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        {
            return new RunWorkflowProcessor(context, this);
        }
    }
    
    /// <summary>
    /// New Run Workflow action. Name of inbound object is now always Inbound (previously it was the name of the referenced Workflow/Workflow2).
    /// Now it can pass input fields *or* a single parameterized object as parameters.
    /// </summary>
    [FlowTemplateName("RunWorkflow2")]
    public class WorkflowItemDataStartWorkflowJob2 : WorkflowItemDataStartWorkflowJobBase, ISupportMcpTool
    {
        public WorkflowItemDataStartWorkflowJob2()
        {
            // The streamlined container always names the inbound object Inbound, and its output
            // creator is given true.
            DataContainer = new FlowRuntimeDataContainerStreamlined(this, new WorkflowRunOutputCreator(true));
        }

        public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
        {
            return new RunWorkflowProcessor(context, this);
        }

        /// <summary>
        /// Returns schema for action based on user defined action properties
        /// </summary>
        /// <returns></returns>
        public virtual string GetSchemaForAction()
        {
            // The schema is built from the state type, so it lists only JobFilePath.
            var schema = NJsonSchema.JsonSchema.FromType<RunWorkflow2ActionState>();
            return schema.ToJson();
        }
        
        /// <summary>
        /// Returns action state to AI
        /// </summary>
        /// <returns></returns>
        public virtual object GetState()
        {
            // Exposes the resolved UNC path, not the raw path that was set.
            return new RunWorkflow2ActionState()
            {
                JobFilePath = JobFilePath.UncPath
            };
        }

        /// <summary>
        /// Sets action state provided by AI in designer action
        /// </summary>
        /// <param name="state">
        /// State received from AI
        /// </param>
        /// <returns></returns>
        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                // Deserialize the state JSON to RunWorkflow2ActionState
                var settings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Error
                };

                RunWorkflow2ActionState deserializedState = null;

                // Blank input skips parsing and falls through to the validation failure below.
                if (!string.IsNullOrWhiteSpace(state))
                {
                    deserializedState = Newtonsoft.Json.JsonConvert
                        .DeserializeObject<RunWorkflow2ActionState>(state, settings);
                }

                // Validate deserialized state
                if (deserializedState is null || string.IsNullOrWhiteSpace(deserializedState.JobFilePath))
                {
                    return McpSetStateResponse.CreateFailure(
                        new
                        {
                            error = "ValidationError",
                            message = "SetState failed: The provided state does not follow the required schema (JobFilePath is required).",
                            details = "JobFilePath is required but was null or empty"
                        },
                        errorType: McpStateErrorType.Properties
                    );
                }
                
                var initialState = GetState();

                //Update the action properties
                JobFilePath.SetPath(deserializedState.JobFilePath);

                return McpSetStateResponse.CreateSuccess(null);
            }
            catch (System.Exception ex)
            {
                // A malformed or unexpected JSON body is reported as a schema error, which is kept
                // separate from the properties error above.
                return McpSetStateResponse.CreateFailure(
                    new
                    {
                        error = "DeserializationError",
                        message = "SetState failed: The provided state does not follow the required schema. " + ex.Message,
                        details = ex.ToString()
                    },
                    errorType: McpStateErrorType.Schema
                );
            }
        }
    }

    /// <summary>
    /// Defines the output of <see cref="WorkflowItemDataStartJobBase"/>
    /// in the context of the workflow.
    /// </summary>
    public class WorkflowWorkflowJobOutbound : WorkflowJobOutboundBase
    {
        public WorkflowWorkflowJobOutbound()
        {
        }

        public WorkflowWorkflowJobOutbound(ITaskMonitoringInfo info)
            : base(info)
        {
        }
    }
}
