using System.Xml.Serialization;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.Transfer.PromptBuilder;

/// <summary>
/// Represents a configuration for an LLM model, including runtime parameters,
/// memory settings, and messaging template content.
/// </summary>
public record LlmModel
{
    /// <summary>
    /// The field initializer already sets the name to the same default; assigning through the
    /// property here is what fills Config, which the field initializer alone would leave null.
    /// </summary>
    public LlmModel()
    {
        // Every instance gets a fresh Id, including ones later populated by a deserializer; a
        // stored Id only survives if the serializer writes it back after construction.
        Id = Guid.NewGuid();
        // Must run through the setter, not the backing field, so Config is derived from the
        // default name. Reassigning the same name recomputes Config and discards any Config set
        // directly.
        Name = "CompletionLlm";
    }

    /// <summary>
    /// A unique identifier for this LLM configuration.
    /// </summary>
    public Guid Id { init; get; }

    /// <summary>
    /// Indicates whether the response should be streamed directly to the end user.
    /// </summary>
    public bool StreamResponseToUser { set; get; }

    /// <summary>
    /// Indicates whether the LLM can return a structured response
    /// based on the defined output fields.
    /// </summary>
    public bool ReturnsStructuredOutput { set; get; }

    /// <summary>
    /// Represents structured fields (schema) that the LLM output should follow.
    /// </summary>
    public RecordLayout? OutputLayout { get; set; }

    /// <summary>
    /// The maximum allowed size (in messages) for working memory.
    /// </summary>
    public int WorkingMemoryContextWindow { get; set; } = 50;

    /// <summary>
    /// The user-friendly name of the LLM model (e.g. "gpt-4.1", "claude-sonnet-4-5").
    /// </summary>

    private string name = "CompletionLlm";
    /// <summary>
    /// Name and Config are coupled: setting Name always replaces Config with the lookup result for
    /// that name, so any Config override has to be assigned after Name, never before.
    /// </summary>
    public string Name
    {
        // Returns the backing field as is; the setter does no trimming or null check, so whatever
        // string is assigned is both stored and passed to the lookup.
        get => name;
        // Because Config is marked XmlIgnore, this setter is the only way Config is restored when
        // the record is read back from XML, since the deserializer assigns Name.
        set
        {
            // Assigned before the lookup so Name holds the new value even if GetLlmInfo throws; in
            // that case Config keeps the value from the previous name.
            name       = value;
            // A new helper is created on every assignment, so frequent renames each pay for a
            // fresh lookup.
            Config     = new LlmConfigHelper().GetLlmInfo(value);
        }
    }

    /// <summary>
    /// Optional <see cref="LlmConfigInfo"/> override for this model.
    /// If not specified, <see cref="AiAgentService.DefaultConfig"/> is used.
    /// </summary>
    [XmlIgnore]
    public LlmConfigInfo? Config { get; set; }

    /// <summary>
    /// Runtime and model parameters that define behavior of the model,
    /// like temperature, max tokens, etc.
    /// </summary>
    public LlmProperties Parameters { get; set; } = new LlmProperties();

    /// <summary>
    /// Controls the availability and visibility of variables within this LLM model.
    /// Determines which variables are accessible from both the current node
    /// and the parent template when executing the model.
    /// </summary>
    public LlmMemory Memory { get; set; } = new LlmMemory();

    /// <summary>
    /// Reference to the parent <see cref="AiTemplate"/> that owns this model configuration.
    /// </summary>
    [XmlIgnore]
    public AiTemplate? ParentTemplate { get; set; }
}

/// <summary>
/// Represents tunable runtime parameters that influence text generation behavior
/// and resource limitations for an LLM model.
/// </summary>
public class LlmProperties
{
    /// <summary>
    /// Controls the randomness of the LLM output.
    /// Higher values (e.g. 0.9) make output more creative, lower values (e.g. 0.1) make it more deterministic.
    /// </summary>
    public double Temperature { get; set; } = 0.5d;

    /// <summary>
    /// Nucleus sampling parameter (0 to 1). 
    /// Controls the probability mass from which tokens are considered.
    /// Use either TopP or Temperature, not both.
    /// </summary>
    public double TopP { get; set; } = 1d;

    /// <summary>
    /// Maximum number of tokens the LLM can generate per response.
    /// </summary>
    public int MaxTokens { get; set; } = 4096;

    /// <summary>
    /// Timeout (in seconds) after which requests are cancelled.
    /// </summary>
    public int Timeout { get; set; } = 120;
}

/// <summary>
/// Stores memory-related settings that define what historical data or context
/// the LLM can access between invocations.
/// </summary>
public class LlmMemory
{
    /// <summary>
    /// When true, allows the LLM to consider user-provided context variables.
    /// </summary>
    public bool IncludeUserContext { get; set; }

    /// <summary>
    /// When true, includes recent conversation history in the LLM context.
    /// </summary>
    public bool IncludeWorkingMemory { get; set; }

    /// <summary>
    /// When true, includes the input/output layouts of the parent node in the context.
    /// </summary>
    public bool IncludeParentsContext { get; set; }

    /// <summary>
    /// Controls whether to include the layouts of all ancestor nodes in the context.
    /// 
    /// <para>
    /// When <see langword="false"/> (default), only the immediate parent node's layouts are included.
    /// This is the current behavior and should be used for most nodes.
    /// </para>
    /// 
    /// <para>
    /// When <see langword="true"/>, the full ancestor chain is included, from the node's
    /// direct parent all the way up to the root node. This provides the LLM with a complete
    /// map of the pipeline structure, including all container and logical nodes.
    /// </para>
    /// 
    /// <para><b>Example hierarchy:</b></para>
    /// <code>
    /// Root
    /// ├── Conditional Node (Gender == 1)
    /// │   └── LLM Node (THIS NODE)
    /// │       └── Parent: Conditional Node
    /// │           └── Grandparent: Root
    /// </code>
    /// 
    /// <para><b>Behavior:</b></para>
    /// <list type="bullet">
    /// <item>
    /// <description>
    /// <see langword="false"/> → Only layouts from "Conditional Node" are available.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// <see langword="true"/> → Layouts from both "Conditional Node" and "Root" are available.
    /// </description>
    /// </item>
    /// </list>
    /// 
    /// <para><b>Use cases for <see langword="true"/>:</b></para>
    /// <list type="number">
    /// <item>
    /// <description>
    /// LLM needs to understand conditional logic or branching decisions made by ancestor nodes.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// System prompt references template-level variables defined at the root ("Pipeline").
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// Pipeline structure is complex and the LLM must understand the overall context.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// Multiple nested containers and nodes affect the LLM's understanding.
    /// </description>
    /// </item>
    /// </list>
    /// 
    /// <para><b>Default: <see langword="false"/></b></para>
    /// <para>
    /// For most use cases, setting this to <see langword="false"/> provides the optimal
    /// balance between context completeness and performance. Each ancestor layout adds
    /// to the LLM's memory consumption and processing time.
    /// </para>
    /// 
    /// <para><b>Performance Consideration:</b></para>
    /// <para>
    /// Setting <see cref="IncludeAncestralContext"/> to <see langword="true"/> increases
    /// the context size proportionally to the depth of the pipeline. Consider using it
    /// only when ancestor context is truly necessary.
    /// </para>
    /// </summary>
    public bool IncludeAncestralContext { get; set; }

    /// <summary>
    /// When this is set to true and IncludeWorkingMemory is also set to true, this whitelists all the tool
    /// calls in the session up to the limit specified by ToolCallLimit.
    /// </summary>
    public bool LimitToolCallsInContext { get; set; }

    /// <summary>
    /// Specifies the maximum number of working memory entries the LLM may consider.
    /// </summary>
    public int ToolCallLimit { get; set; } = 10;
}
