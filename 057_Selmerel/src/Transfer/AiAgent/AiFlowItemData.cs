using Selmerel.Core;
using Selmerel.RulesEngine;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

namespace Selmerel.Transfer.AiAgent
{
    /// <summary>
    /// Base class for AI flow item data that implements IAiFlowItemData interface.
    /// </summary>
    public abstract class AiFlowItemData : FlowItemDataBase, IAiFlowItemData, INamed, IHasLayout, ISupportsFieldEditor, IRefreshesLayout, ISupportsBuildingLayouts
    {
        /// <summary>
        /// Static collection of supported data types for AI flow item data.
        /// </summary>
        private static readonly IReadOnlyList<DataType> SupportedTypes = new[]
        { 
            DataType.Integer, DataType.Decimal, DataType.Any, DataType.List, 
            DataType.Boolean, DataType.Integer, DataType.String, DataType.Json, 
        };

        /// <summary>
        /// Gets or sets the name of the variable that holds the result.
        /// </summary>
        public virtual string ReturnVariable { get; set; } = "result";

        /// <summary>
        /// Protected constructor that ensures state layout is initialized and python code is set.
        /// </summary>
        protected AiFlowItemData()
        {
            // StateLayout is assigned before PopulateStateIfEmpty because derived overrides add
            // fields to it during base construction, before derived field initializers and
            // constructors have run.
            if (StateLayout == null)
            {
                StateLayout = new RecordLayout {Name = Name};
            }
            
            CreateStateLayout();
            // Runs after the state layout exists, and leaves a derived constructor free to
            // overwrite PythonCode afterwards.
            InitializePythonCode();
        }
        
        /// <summary>
        /// Initializes the PythonCode property by generating a default complete method definition
        /// if none has been explicitly set.
        /// </summary>
        private void InitializePythonCode()
        {
            // Create PythonCode with the complete method definition if not already set
            if (this is IHasPythonCode pythonNode && PythonCode == null)
            {
                var methodSignature = new PythonMethodSignature(pythonNode);
                PythonCode = methodSignature.GetCompleteMethod();
            }
        }

        /// <summary>
        /// Helper method to create an empty state layout during initialization.
        /// </summary>
        private void CreateStateLayout()
        {
            PopulateStateIfEmpty();
        }

        /// <summary>
        /// Gets or sets the name of the flow item.
        /// </summary>
        public override string Name
        {
            get => base.Name;
            set
            {
                base.Name = value;
                // The state layout's name follows the item name, so both setter and rename keep
                // them equal.
                StateLayout.Name = value;
            }
        }

        /// <summary>
        /// Called when the item is renamed to update the state layout name.
        /// </summary>
        /// <param name="oldName">The previous name.</param>
        /// <param name="newName">The new name.</param>
        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            StateLayout.Name = newName;
        }

        /// <summary>
        /// Gets a value indicating whether this item allows inbound links.
        /// </summary>
        public virtual bool AllowInboundLinks => true;

        /// <summary>
        /// Gets a value indicating whether this item allows outbound links.
        /// </summary>
        public virtual bool AllowOutboundLinks => true;

        /// <summary>
        /// Gets a value indicating whether this item needs layout.
        /// </summary>
        public virtual bool NeedsLayout => true;

        /// <summary>
        /// Gets a value indicating whether the layout can be changed.
        /// </summary>
        public virtual bool CanChangeLayout => true;

        /// <summary>
        /// Appends the descriptor to the string builder.
        /// </summary>
        /// <param name="sb">The string builder to append to.</param>
        public override void AppendDescriptor(StringBuilder sb)
        {
            throw new NotImplementedException();
        }

        #region Python Code Support

        /// <summary>
        /// Gets or sets the Python script that defines the agent's behavior.
        /// </summary>
        public string PythonCode { get; set; }

        /// <summary>
        /// Gets the collection of shared resource file paths.
        /// </summary>
        public virtual IEnumerable<SharedResourceFilePath> SharedResourcePaths => Array.Empty<SharedResourceFilePath>();

        /// <summary>
        /// Gets the data type that this node's Python code will return.
        /// </summary>
        public virtual DataType PythonCodeReturnType => DataType.String;


        /// <summary>
        /// Gets the name of the Python method that should be executed.
        /// </summary>
        public virtual string PythonMethodName => "run";

        /// <summary>
        /// Gets the parameters available to Python code as variables.
        /// </summary>
        public virtual string[] Arguments => new string[] {"agent_context : AiAgentContext", "data_context : AiDataContext"};

        /// <summary>
        /// Gets the complete Python method signature based on current configuration.
        /// </summary>
        public virtual string PythonMethodSignature
        {
            get
            {
                // Only items with both template text and Python code expose a signature; all
                // others return null.
                if (this is not IHasTemplateTextAndPythonCode hasTemplateTextAndPython)
                {
                    return null;
                }
                
                var methodDefinition = new PythonMethodSignature(hasTemplateTextAndPython);
                return methodDefinition.GetSignature();
            }
        }
        
        #endregion Python Code Support
        
        /// <summary>
        /// Override this method in derived classes to create the default structure 
        /// that will be added to the state layout.
        /// </summary>
        protected virtual void PopulateStateIfEmpty()
        {
            
        }

        #region State Layout Support

        /// <summary>
        /// Gets or sets the state layout that defines the structure of data items produced by this node.
        /// Downstream nodes can reference this layout to understand what data is available.
        /// </summary>
        public RecordLayout StateLayout { get; set; }

        /// <summary>
        /// Gets the existing state layout.
        /// </summary>
        /// <returns>The existing state layout.</returns>
        public virtual RecordLayout GetStateLayout()
        {
            return StateLayout;
        }

        /// <summary>
        /// Creates a data object based on the state layout of this node.
        /// </summary>
        /// <param name="monitoringInfo"></param>
        /// <returns>The state data object.</returns>
        public virtual CDataObject CreateStateObject(IJobMonitoringInfo monitoringInfo)
        {
            return new CDataObject(StateLayout, null);
        }
        #endregion

        /// <summary>
        /// Creates a processor to be applied on this node while execution.
        /// </summary>
        /// <param name="context">Process Context</param>
        /// <param name="nodeName">Name of the node</param>
        internal virtual IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName) => throw new NotImplementedException();

        /// <summary>
        /// Verifies the AI flow item data to ensure common requirements are met, 
        /// including template text, Python code, and workflow context references.
        /// </summary>
        /// <param name="name">The name of the item being verified.</param>
        /// <param name="verifier">The FlowDocumentVerifier instance for tracking errors and warnings.</param>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            if (this is IHasTemplateTextAndPythonCode hasTemplateTextAndPythonCode)
            {
                // An item must have either Python code or template text; whitespace-only counts as
                // missing.
                if (string.IsNullOrWhiteSpace(hasTemplateTextAndPythonCode.PythonCode) &&
                    string.IsNullOrWhiteSpace(hasTemplateTextAndPythonCode.Template.Text))
                {
                    verifier.AddError(name, "ForEach", "Python code or template text is required");
                }
                
                var verifyPython = new PythonAiItemDataVerifier(hasTemplateTextAndPythonCode, null);
                verifyPython.Verify(name, verifier);
            }
        }

        /// <summary>
        /// Creates the NET interpreter for the flow item with state layout declaration.
        /// </summary>
        /// <returns>A configured NET interpreter with state layout declared.</returns>
        protected override NetInterpreter CreateInterpreter()
        {
            var interpreter = new NetInterpreter();
            // The state layout is declared under the item name, so expressions reference state
            // fields as Name.Field.
            interpreter.Declare(Name, StateLayout);
            return interpreter;
        }
        #region IHasLayout

        /// <summary>
        /// Gets or sets the layout for the item (delegates to StateLayout).
        /// </summary>
        public virtual BaseLayout Layout
        {
            get => StateLayout;
            set
            {
                // Try to cast to RecordLayout since that's what StateLayout expects
                if (value is RecordLayout recordLayout)
                {
                    StateLayout = recordLayout;
                }
            }
        }
        #endregion
        #region IHasLayout and ISupportsFieldEditor Support
        
        /// <summary>
        /// Gets a value indicating whether this node supports tree layout operations.
        /// </summary>
        public bool SupportsTreeLayout => true;

        /// <summary>
        /// Gets the field properties that can be edited for this node's layout.
        /// </summary>
        public FieldPropertyTypes[] SupportedFieldProperties =>
        [
            FieldPropertyTypes.Name, FieldPropertyTypes.DataType,
            FieldPropertyTypes.Description, FieldPropertyTypes.DefaultValue,
        ];

        /// <summary>
        /// Gets data types for the python node data items.
        /// </summary>
        public IReadOnlyList<DataType> SupportedDataTypes => SupportedTypes;
        #endregion

        /// <summary>
        /// Gets a value indicating whether the node is a destination.
        /// </summary>
        public bool IsDestination => false;
        #region IRefreshesLayout

        /// <summary>
        /// Gets a value indicating whether refresh is enabled for this node.
        /// </summary>
        public virtual bool RefreshEnabled => false;

        /// <summary>
        /// Gets the supported layout building modes for this node.
        /// </summary>
        public virtual LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;
        #endregion

        #region ISupportsBuildingLayouts

        /// <summary>
        /// Gets the layout for the specified object path (simplified to return StateLayout).
        /// </summary>
        /// <param name="objectPath">The object path (unused for AI nodes).</param>
        /// <returns>The state layout.</returns>
        public BaseLayout GetLayout(string objectPath) => StateLayout;

        /// <summary>
        /// Builds the layout for this AI node. Base implementation does nothing.
        /// Derived classes can override to customize setup.
        /// </summary>
        /// <param name="context">The flow context.</param>
        /// <param name="mode">The layout building mode (default: Default).</param>
        public virtual void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
        }

        /// <summary>
        /// Builds the layout for this AI node asynchronously.
        /// </summary>
        /// <param name="context">The flow context.</param>
        /// <param name="mode">The layout building mode.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public Task BuildLayoutAsync(IFlowContext context, LayoutBuildingModes mode)
        {
            // The work runs synchronously; the returned task is already completed.
            BuildLayout(context, mode);
            return Task.CompletedTask;
        }
        #endregion

        public bool RefreshDependent()
        {
            throw new NotImplementedException();
        }

        public void RefreshItemDataLayout(IFlowContext context)
        {
            BuildLayout(context);
        }

        /// <summary>
        /// Hook method called when template changes. Override in derived classes to handle template-specific operations.
        /// </summary>
        protected virtual void OnTemplateChanged()
        {
        }
        /// <summary>
        /// Verifies the incoming links for this AI flow item data.
        /// </summary>
        /// <param name="incomingLinks">Collection of incoming links to verify.</param>
        /// <param name="verifier">Verifier instance for tracking errors and warnings.</param>
        public virtual void VerifyIncomingLinks(FlowDocumentItemLink[] incomingLinks, FlowDocumentVerifier verifier)
        {
        }
    }

    [FlowTemplateName("AiLlmCall")]
    public class AiFlowItemDataLlmCall : AiFlowItemDataPython, ICanImportLayoutFromJson, IHasSharedResourcePaths
    {
        internal const string Prompt = nameof(Prompt);
        internal const string Response = nameof(Response);
        
        public AiFlowItemDataLlmCall()
        {
            // The template and Python code defaults are set after the base constructor, which has
            // already filled the state layout and any generated code.
            Template.Text = DefaultTemplateText;
            PythonCode = DefaultPythonCode;
        }

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
        
        public List<SharedResourceFilePath> FilePathReferences { get; set; }
        public override IEnumerable<FilePath> FilePaths   
        {
            get
            {
                var baseFilePaths = base.FilePaths;
                // Shared resource references are appended only when the list is non-null and
                // non-empty.
                return FilePathReferences != null && FilePathReferences.Count > 0
                    ? baseFilePaths.Concat(FilePathReferences)
                    : baseFilePaths;
            }
        }
        public override IEnumerable<SharedResourceFilePath> SharedResourcePaths 
        {
            get
            {
                var basePaths = base.SharedResourcePaths;
                return FilePathReferences != null && FilePathReferences.Count > 0
                    ? basePaths.Concat(FilePathReferences)
                    : basePaths;
            }
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            var verifyMcpPrompts = new McpVerifier(this, verifier);

            // Structured output needs a non-empty output layout; verification stops at the first
            // such error.
            if (Template.Llm.ReturnsStructuredOutput)
            {
                if (Template.Llm.OutputLayout.IsEmpty())
                {
                    verifier.AddError(Name, "Template layout cannot be empty if 'Structured Output' is selected.");
                    return;
                }
            }
        }

        public string LlmName
        {
            get => Template.Llm.Name;
            set => Template.Llm.Name = value;
        }

        public bool StreamResponseToUser
        {
            get => Template.Llm.StreamResponseToUser;
            set => Template.Llm.StreamResponseToUser = value;
        }

        public override DataType PythonCodeReturnType => DataType.Json;

        public override bool CanChangeLayout => base.CanChangeLayout;

        internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName) => new AiLlmCallProcessor(context, context.GetNode(nodeName));
        
        public override bool NeedsSeparateTemplateEditorPage => false;

        public override string PythonMethodName => "build_prompt";
        
        public override string DefaultPythonCode => "def build_prompt(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams :  \r\n\r\n    userQuery = \"Tell me about AI\" \r\n\r\n    return TemplateParams(userQuery) ";

        public override string DefaultTemplateText => "You are a helpful AI Assistant. Please provide a clear, concise, and accurate response to the following query: {UserQuery}";

        protected override void PopulateStateIfEmpty()
        {
            // The LLM state is read-only with fixed fields LlmName, Prompt and Response, which
            // UpdateLayout requires when importing.
            StateLayout.IsReadOnly = true;
            StateLayout.AddField("LlmName", DataType.String, null, null);
            StateLayout.AddField(Prompt, DataType.String, null, null);
            StateLayout.AddField(Response, DataType.String, null, null);
        }

        /// <summary>
        /// Adds structured layout as a referenced child layout in the main state layout.
        /// </summary>
        private void AddStructuredLayoutState()
        {
            // Add the template layout as a referenced child - it maintains its natural structure
            StateLayout.Referenced.Add(Template.Layout);
        }

        protected override void OnTemplateChanged()
        {
            base.OnTemplateChanged();
            
            // Any earlier structured child is removed first so rebuilding never adds it twice; it
            // is re-added only while structured output is on.
            StateLayout.RemoveObject($"{Name}.{Template.Layout.Name}");
            
            if (Template.Llm.ReturnsStructuredOutput)
            {
                AddStructuredLayoutState();
            }
        }

        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            base.BuildLayout(context, mode);
            
            StateLayout.RemoveObject($"{Name}.{Template.Layout.Name}");

            if (Template.Llm.ReturnsStructuredOutput)
            {
                AddStructuredLayoutState();
            }
        }
        
        #region ICanImportLayoutFromJson implementation

        public void UpdateLayout(IMetaObject metaObject)
        {
            // Import is only allowed with structured output on, since the fixed fields are
            // otherwise read-only.
            if (!Template.Llm.ReturnsStructuredOutput)
            {
                throw new TransferException("The layout is readonly. To modify layout please check the structered output checkbox.");
            }
            
            var elements = metaObject.Elements;

            // The imported object must keep all three fixed fields and carry a referenced child
            // named after the template, which becomes the new template layout.
            if (elements.Contains(nameof(LlmName)) && elements.Contains(Prompt) && elements.Contains(Response))
            {
                var idx = metaObject.Referenced.IndexOf(Template.Name);

                if (idx > -1)
                {
                    Template.Layout = new RecordLayout(metaObject.Referenced[idx]);
                }
                else
                {
                    throw new TransferException($"Invalid layout. '{Template.Name}' is required.");
                }
            }
            else
            {
                throw new TransferException("Invalid layout. Prompt, LlmName and Response fields are required.");
            }
        }
        
        #endregion
    }

    [FlowTemplateName("AiPythonCode")]
    public class AiFlowItemDataPythonCode : AiFlowItemData, IHasPythonCodeEditorControl, IHasPythonCode
    {
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;
        
        public override string PythonMethodName => "run";

        /// <summary>
        /// Plain Python nodes return no value into a template, unlike the string default or the LLM
        /// node's Json.
        /// </summary>
        public override DataType PythonCodeReturnType => DataType.Unknown;

        internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName) => new PythonCodeProcessor(context, context.GetNode(nodeName));
    }
}
