/*
 * Builds and describes an AI agent flow: a flow document whose nodes are AI flow items, with
 * AddDefaultActions seeding a starter chat graph. Node-type queries such as StartItem, StateItem
 * and IsChatAgent scan Actions on every access rather than caching, so they always reflect the
 * current node set. AddDefaultActions must add the actions before CreateDefaultLinks runs, because
 * the links refer to nodes only by the name strings given in each Create method.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Transfer.AiAgent
{
    /// <summary>
    /// Represents an AI Agent flow document that defines workflow structure and persistence for AI-powered data transformation workflows.
    /// This document type manages the flow items, connections, and persistence layer for AI Agent workflows in the Transfer system.
    /// </summary>
    public class AiFlowDocument : FlowDocument
    {
        /// <summary>
        /// Creates a persister instance for this flow document to handle serialization and deserialization operations.
        /// </summary>
        /// <param name="repository">Optional project context repository for persistence operations</param>
        /// <returns>An AiFlowPersister instance configured for this flow document</returns>
        public override IObjectPersister CreatePersister(IProjectContext repository = null)
        {
            // The repository is passed through unchanged, so a null repository reaches the
            // persister as null.
            return new AiFlowPersister(repository);
        }

        /// <summary>
        /// True as soon as any action holds a user input or user output item. A flow with neither
        /// counts as an automation agent (IsAutomationAgent); the default graph holds both, so it
        /// counts as a chat agent.
        /// </summary>
        public bool IsChatAgent => Actions.Select(a => a.ItemData).Any(i => i is AiFlowItemDataUserInput or AiFlowItemDataUserOutput);
        
        /// <summary>
        /// Null when the flow has no state item, because of the null-conditional access.
        /// </summary>
        public string MasterPromptName => StateItem?.MasterPromptName;

        /// <summary>
        /// Actions whose ItemData is not an AiFlowItemData are filtered out, so the typed lookups
        /// below see only AI nodes.
        /// </summary>
        public IEnumerable<AiFlowItemData> ItemDatas => Actions.Select(a => a.ItemData).OfType<AiFlowItemData>();

        /// <summary>
        /// Returns the first match in Actions order, or null when there is none, so later
        /// duplicates are ignored.
        /// </summary>
        public AiFlowItemDataStart StartItem => ItemDatas.OfType<AiFlowItemDataStart>().FirstOrDefault();

        public AiFlowItemDataEnd EndItem => ItemDatas.OfType<AiFlowItemDataEnd>().FirstOrDefault();

        public AiFlowItemDataState StateItem => ItemDatas.OfType<AiFlowItemDataState>().FirstOrDefault();

        public override bool CanCreateMaps => false;
        
        /// <summary>
        /// WorkflowAction is listed here, but IsTemplateAllowedInDesigner rejects it before
        /// consulting the base rules.
        /// </summary>
        protected override IReadOnlyList<FlowActionTemplateType> AllowedTemplateTypes  => new [] {
            FlowActionTemplateType.WorkflowAction, FlowActionTemplateType.AiFlow, FlowActionTemplateType.Annotation
        };

        public override FileType[] AcceptsFileTypes { get; }
        /// <summary>
        /// The same string is returned by ClipboardFormat.
        /// </summary>
        internal override string MetaName => "AiAgentFlow";
        public override bool IsSingletonModeSwitchingAllowed => false;    
        public override bool IsSubflowInputChangeAllowed => false;

        public bool IsAutomationAgent => !IsChatAgent;

        public override bool IsTemplateAllowedInDesigner(IFlowActionTemplate template)
        {
            // Checked first so the base class cannot re-allow workflow actions in the designer.
            if (template.TemplateType == FlowActionTemplateType.WorkflowAction)
            {
                return false;
            }
            
            return base.IsTemplateAllowedInDesigner(template);
        }

        public override bool SupportsPreview(FlowDocumentItemAction action)
        {
            // Preview is refused for every action, regardless of its type.
            return false;
        }

        /// <summary>
        /// Adds the default action items for a new AI Agent workflow: Start, End, State, InputMessage, LlmCall and OutputMessage nodes with a basic question-answer pattern.
        /// </summary>
        public void AddDefaultActions()
        {
            // Start, End and State sit outside the message loop. Only the three message nodes are
            // linked by CreateDefaultLinks.
            var startAction = CreateStartAction();
            Actions.Add(startAction);

            var endAction = CreateEndAction();
            Actions.Add(endAction);

            var stateAction = CreateStateAction();
            Actions.Add(stateAction);

            var inputMessageAction = CreateInputMessageAction();
            Actions.Add(inputMessageAction);

            var llmCallAction = CreateLlmCallAction();
            Actions.Add(llmCallAction);

            var outputMessageAction = CreateOutputMessageAction();
            Actions.Add(outputMessageAction);

            // Must run after the adds, since each link names its endpoints by the action names
            // "Start", "InputMessage", "LlmCall" and "OutputMessage".
            CreateDefaultLinks();
        }

        private FlowDocumentItemAction CreateStartAction()
        {
            // The second argument is the node name that CreateDefaultLinks uses as the link
            // endpoint.
            var startAction = new FlowDocumentItemAction("AiStart", "Start");
            
            // When the action has no bounds object, positioning is skipped and the node keeps
            // whatever placement it was created with.
            if (startAction.NodeBounds?.NormalBounds != null)
            {
                // Start is placed at (240, 100) and End at (240, 370) in the same column, so the
                // two labels line up vertically.
                startAction.NodeBounds.NormalBounds.X = 240f;
                startAction.NodeBounds.NormalBounds.Y = 100f;
                startAction.NodeBounds.NormalBounds.Width = 160f;
                startAction.NodeBounds.NormalBounds.Height = 39f;
            }
            
            // The defaults apply only if the template produced the expected item type. Otherwise
            // the node is left as constructed, and no error is raised.
            if (startAction.ItemData is AiFlowItemDataStart startItem)
            {
                // The method is named build_message, and its returned TemplateParams supply values
                // for the template text set below.
                startItem.PythonCode = "def build_message(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams :  \r\n\r\n    Name = \"Chat Agent\" \r\n\r\n    return TemplateParams(Name) ";
                startItem.Template.Text = "{AgentName} has started.";
            }

            return startAction;
        }

        private FlowDocumentItemAction CreateEndAction()
        {
            var endAction = new FlowDocumentItemAction("AiEnd", "End");
            
            if (endAction.NodeBounds?.NormalBounds != null)
            {
                endAction.NodeBounds.NormalBounds.X = 240f;
                endAction.NodeBounds.NormalBounds.Y = 370f;
                endAction.NodeBounds.NormalBounds.Width = 160f;
                endAction.NodeBounds.NormalBounds.Height = 39f;
            }
                
            if (endAction.ItemData is AiFlowItemDataEnd endItem)
            {
                endItem.PythonCode = "def build_message(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams :  \r\n\r\n    Name = \"Chat Agent\" \r\n\r\n    return TemplateParams(Name) ";
                endItem.Template.Text = "{AgentName} has ended.";
            }
            
            return endAction;
        }

        private FlowDocumentItemAction CreateStateAction()
        {
            var stateAction = new FlowDocumentItemAction("AiAgentState", "Properties");

            if (stateAction.NodeBounds?.NormalBounds != null)
            {
                // The Properties node sits at the far left (X 20) and is 180×180, larger than the
                // 39-high flow nodes, so it does not overlap the Start column at X 240.
                stateAction.NodeBounds.NormalBounds.X = 20f;
                stateAction.NodeBounds.NormalBounds.Y = 100f;
                stateAction.NodeBounds.NormalBounds.Width = 180f;
                stateAction.NodeBounds.NormalBounds.Height = 180f;
            }
            
            if (stateAction.ItemData is AiFlowItemDataState stateItem)
            {
                // Returns an empty TemplateParams, so the template text is used without
                // substitutions.
                stateItem.PythonCode = "def build_prompt(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams : \r\n    return TemplateParams()";
                stateItem.Template.Text = "You are a helpful AI assistant designed to provide accurate and informative responses. You should be professional, friendly, and concise in your communications.";
                stateItem.Template.SystemPrompt = "You are a helpful AI assistant. Always provide clear, accurate, and helpful responses to user queries.";
            }

            return stateAction;
        }

        private FlowDocumentItemAction CreateInputMessageAction()
        {
            var inputAction = new FlowDocumentItemAction("AiUserInput", "InputMessage");
            
            if (inputAction.NodeBounds?.NormalBounds != null)
            {
                // The three message nodes share Y 185 and width 110 at X 460, 620 and 780. That
                // leaves 50-unit gaps, for example 460 + 110 = 570 and 620 − 570 = 50.
                inputAction.NodeBounds.NormalBounds.X = 460f;
                inputAction.NodeBounds.NormalBounds.Y = 185f;
                inputAction.NodeBounds.NormalBounds.Width = 110f;
                inputAction.NodeBounds.NormalBounds.Height = 39f;
            }

            // No template or Python defaults are set here, so the input node keeps its constructor
            // defaults.
            return inputAction;
        }

        private FlowDocumentItemAction CreateLlmCallAction()
        {
            var llmAction = new FlowDocumentItemAction("AiLlmCall", "LlmCall");
            
            if (llmAction.NodeBounds?.NormalBounds != null)
            {
                llmAction.NodeBounds.NormalBounds.X = 620f;
                llmAction.NodeBounds.NormalBounds.Y = 185f;
                llmAction.NodeBounds.NormalBounds.Width = 110f;
                llmAction.NodeBounds.NormalBounds.Height = 39f;
            }
            if (llmAction.ItemData is AiFlowItemDataLlmCall llmCallItem)
            {
                // Replaces the LLM node's own default code, which uses a fixed query. This version
                // reads the user's message through agent_context.State.InputMessage, so it depends
                // on the input node keeping the name "InputMessage".
                llmCallItem.PythonCode = "def build_prompt(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams :  \r\n\r\n    userQuery = agent_context.State.InputMessage.Message\r\n\r\n    return TemplateParams(userQuery) ";
                // Reapplies the node's default prompt text explicitly, so the template matches
                // DefaultTemplateText even if the constructor's value was changed.
                llmCallItem.Template.Text = llmCallItem.DefaultTemplateText;
            }
            
            return llmAction;
        }

        private FlowDocumentItemAction CreateOutputMessageAction()
        {
            var outputAction = new FlowDocumentItemAction("AiUserOutput", "OutputMessage");
            
            if (outputAction.NodeBounds?.NormalBounds != null)
            {
                outputAction.NodeBounds.NormalBounds.X = 780f;
                outputAction.NodeBounds.NormalBounds.Y = 185f;
                outputAction.NodeBounds.NormalBounds.Width = 110f;
                outputAction.NodeBounds.NormalBounds.Height = 39f;
            }
            if (outputAction.ItemData is AiFlowItemDataUserOutput outputCallItem)
            {
                // Reads the LLM's reply from agent_context.State.LlmCall.Response, which ties this
                // code to the node named "LlmCall" and its Response state field.
                outputCallItem.PythonCode = "def build_message(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams :  \r\n\r\n    OutputMessage = agent_context.State.LlmCall.Response\r\n\r\n    return TemplateParams(OutputMessage) ";
                // {OutputMessage} is filled from the TemplateParams value returned by the Python
                // code above.
                outputCallItem.Template.Text = "Agent Output: \r\n\r\n{OutputMessage} ";
            }
            
            return outputAction;
        }

        private void CreateDefaultLinks()
        {
           // Start enters the loop at InputMessage, and the graph has no link into End.
           Links.Add(new FlowDocumentItemLink("Start", "InputMessage", FlowDocumentLinkType.Normal));
           Links.Add(new FlowDocumentItemLink("InputMessage", "LlmCall", FlowDocumentLinkType.Normal));
           Links.Add(new FlowDocumentItemLink("LlmCall", "OutputMessage", FlowDocumentLinkType.Normal));
           // Links OutputMessage back to InputMessage, so after each reply the flow waits for the
           // next user message, forming a conversation loop.
           Links.Add(new FlowDocumentItemLink("OutputMessage", "InputMessage", FlowDocumentLinkType.Normal));
        }
        
        /// <summary>
        /// Matches MetaName, so clipboard data and metadata share the "AiAgentFlow" identifier.
        /// </summary>
        internal override string ClipboardFormat => "AiAgentFlow";
    }
}
