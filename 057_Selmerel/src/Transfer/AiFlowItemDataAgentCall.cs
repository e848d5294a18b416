using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.MemoryManagement.ContextSharing.Integration;
using System.Xml.Serialization;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer;

[FlowTemplateName("AiAgentCall")]
public class AiFlowItemDataAgentCall : AiFlowItemData, IHasSharedResourcePaths, IProvidesEditFile, IHasPythonCodeEditorControl
{
    public string ParameterLayoutName => Name + "Parameters";

    /// <summary>
    /// Starts as an empty path so the property is never null before a value is set.
    /// </summary>
    private SharedResourceFilePath agentFilePath = new();

    [Parameterize]
    public SharedResourceFilePath AgentFilePath

    {
        get => agentFilePath;
        set
        {
            agentFilePath = value;
            // Setting the path rebuilds state from the referenced agent file, so load order
            // matters when deserializing.
            PopulateStateIfEmpty();
        }
    }

    public string? AdditionalContextGuidelines { get; set; }

    // Shared memory settings
    public bool ShareContext { get; set; } = true; // Default to true for backward compatibility
    /// <summary>
    /// Defaults used when sharing memory with the called agent: 100 token limit, 2 hour expiry, 50
    /// messages.
    /// </summary>
    public int ContextTokenLimit { get; set; } = 100;
    public int ContextExpirationHours { get; set; } = 2;
    public int SharedContextMessageCount { get; set; } = 50;
    
    /// <summary>
    /// Controls whether tool calls and their responses are included when creating shared memory from this agent's context.
    /// </summary>
    public bool IncludeToolCallsInSharedMemoryCreation { get; set; } = true;
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.AiFlow;

    internal override IAiAgentNodeProcessor CreateProcessor(AiProcessContext context, string nodeName)
    {
        // Use context-aware processor if shared memory is enabled
        if (ShareContext)
        {
            // Any node with ShareContext on, including ones never saved with the setting, gets the
            // context-aware processor.
            return new ContextAwareAiAgentCallProcessor(context, context.GetNode(nodeName));
        }

        // Use regular processor for backward compatibility
        return new AiAgentCallProcessor(context, context.GetNode(nodeName));
    }

    internal AiAgentCallProcessorParallel CreateParallelProcessor(AiProcessContext context, string nodeName)
    {
        return new AiAgentCallProcessorParallel(context, context.GetNode(nodeName));
    }

    /// <summary>
    /// The agent file is appended to the base paths so it is packaged and resolved with the flow.
    /// </summary>
    public override IEnumerable<FilePath> FilePaths => base.FilePaths.Concat(new[] { AgentFilePath });

    public override IEnumerable<SharedResourceFilePath> SharedResourcePaths => base.SharedResourcePaths.Concat([AgentFilePath]);

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        if (string.IsNullOrWhiteSpace(AgentFilePath.UncPath))
        {
            verifier.AddError(name, "Agent file path is required.");
            // Without a path there is no document to load, so nested checks are skipped.
            return;
        }

        //load the document so we can build some messages.  better than exceptions.
        var document = FlowDocument.Load(AgentFilePath.UncPath, verifier.DocumentContext.Archive);
        var aiVerifier = new AiFlowDocumentVerifier(new FlowDocumentContext(document));

        aiVerifier.Verify();

        // The called agent's problems are reported under this node's name, so they show against
        // the calling step.
        verifier.AddMessages(Name, aiVerifier.Messages.AllMessages);
    }

    /// <summary>
    /// A convenience alias over AgentFilePath, excluded from XML so the path is stored only once.
    /// </summary>
    [XmlIgnore]
    public string FilePath
    {
        get => AgentFilePath.UncPath;
        set
        {
            AgentFilePath.SetPath(value);
            PopulateStateIfEmpty();
        }
    }

    protected override void PopulateStateIfEmpty()
    {
        // A missing file or empty path falls back to the base opaque state instead of trying to
        // load.
        if (!Selmerel.Core.FilePath.FileExists(FilePath) || string.IsNullOrEmpty(AgentFilePath?.UncPath))
        {
            // fall back to opaque state if file doesn't exist or can't be determined
            base.PopulateStateIfEmpty();
            return;
        }

        try
        {
            AiFlowDocument agentDocument = new AiFlowPersister().LoadXmlFromFile(FilePath);

            AiFlowItemDataState state = agentDocument.StateItem;

            if (state?.Layout != null)
            {
                // we need 'Name' (as root) plus an inner layout 'Parallel' that references the input and output layouts (whatever their names are)
                RecordLayout stateLayout = new RecordLayout() { Name = Name, IsReadOnly = true };


                // parallel calls state
                RecordLayout parallelCallLayout = new RecordLayout() { Name = "Parallel", IsReadOnly = true };

                RecordLayout inputLayout = new RecordLayout(state.InputLayout) { IsReadOnly = true };
                RecordLayout outputLayout = new RecordLayout(state.OutputLayout) { IsReadOnly = true };

                parallelCallLayout.Referenced.Add(inputLayout);
                parallelCallLayout.Referenced.Add(outputLayout);
                stateLayout.Children.Add(parallelCallLayout);


                // refrs to input/output for indiv calls
                stateLayout.Referenced.Add(inputLayout);
                stateLayout.Referenced.Add(outputLayout);

                // This replaces any earlier state layout whenever the agent file is readable and
                // has a layout.
                StateLayout = stateLayout;
            } else
            {
                base.PopulateStateIfEmpty();
            }
        }
        catch (Exception)
        {
            // swallow, failing to load is acceptable; just means we can't attempt to get state, so use opaque
            return;
        }
    }

    /// <summary>
    /// Public entry to rebuild the state from the current agent file.
    /// </summary>
    public void BuildLayout()
    {
        PopulateStateIfEmpty();
    }
}
