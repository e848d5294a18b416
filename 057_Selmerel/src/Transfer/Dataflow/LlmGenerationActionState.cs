using Selmerel.Core;
using FileSystem = System.IO.File;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// This class is used to store the state of the LLM Generation action. It is used by the workflow engine to persist actions in the database between sessions.
/// </summary>
public class LlmGenerationActionState
{
    /// <summary>
    /// The AI provider used for generation.
    /// </summary>
    public string AiProvider { get; set; } = string.Empty;

    /// <summary>
    /// The name of the api connection defined in the organization.
    /// </summary>
    public string SharedConnectionName { get; set; } = string.Empty;

    /// <summary>
    /// A simplification mechanism, where the different text and file based models are classified.
    /// </summary>
    public string WorkflowType { get; set; } = string.Empty;

    /// <summary>
    /// The type of the model used, it gets passed down to the LLM provider normalization layer.
    /// </summary>
    public string ModelType { get; set; } = string.Empty;
    
    /// <summary>
    /// The name of the model used for generation.
    /// </summary>
    public string Model { get; set; } = string.Empty;

    /// <summary>
    /// Endpoint from SageMaker.
    /// </summary>
    public string SageMakerEndpoint { get; set; } = string.Empty;

    /// <summary>
    /// Base model from SageMaker.
    /// </summary>
    public string BaseModel { get; set; } = string.Empty;

    /// <summary>
    /// Finetuned model from SageMaker.
    /// </summary>
    public string SelectFinetunedModel { get; set; } = string.Empty;
    
    /// <summary>
    /// the selected Anthropic model
    /// </summary>
    public string AnthropicModels { get; set; } = string.Empty;

    /// <summary>
    /// The Llama models available from different vendors.
    /// </summary>
    public string LlamaModels { get; set; } = string.Empty;
    
    /// <summary>
    /// The Together AI model selected from the available models that are exposed by the shared connection.
    /// </summary>
    public string SelectTogetherAiModel { get; set; } = string.Empty;
    
    /// <summary>
    /// The temperature of the generated texts. This property must be a float between 0 and 1. The higher it is, the more random the chat output.
    /// </summary>
    public double Temperature { get; set; }

    /// <summary>
    /// The number of tokens to generate.
    /// </summary>
    public int MaxTokens { get; set; } = 3000;

    /// <summary>
    /// The timeout of each individual API call in seconds
    /// </summary>
    public int TimeoutSeconds { get; set; } = 200;

    /// <summary>
    /// The top_p value to use for text generation.
    /// </summary>
    public double TopP { get; set; } = 0.1;

    /// <summary>
    /// A list of prompts to use to call the LLM.
    /// </summary>
    public List<PromptState> Prompts { get; set; } = new List<PromptState>();

    /// <summary>
    /// A setting specific to the LLM generation flow, defined the returning connection, basically how the returned run entities are laid out.
    /// </summary>
    public string CardinalityType { get; set; } = string.Empty;

    /// <summary>
    /// A value to represent what files or images we are evaluating against our generated value
    /// </summary>
    public bool EvaluationMetrics { get; set; }
    
    /// <summary>
    /// A value about how many parallel actions to perform when performing this task
    /// </summary>
    public int DegreeOfParallelism { get; set; } = 2;

    /// <summary>
    /// A setting indicating whether parallelism should be used for this flow
    /// </summary>
    public bool UseParallelism { get; set; }

    /// <summary>
    /// A setting indicating that the order of output must be preserved
    /// </summary>
    public bool PreserveOrder { get; set; }

    /// <summary>
    /// A setting indicating that JSON output should be unioned into a single record.
    /// </summary>
    public bool UnionJsonResults { get; set; }
}

/// <summary>
/// Represents the state of an individual prompt in the LLM Generation action.
/// </summary>
public class PromptState
{
    /// <summary>
    /// The name of this prompt.
    /// </summary>
    public string Name { get; set; } = string.Empty;
    
    /// <summary>
    /// The text of the prompt. It's the actual prompt submitted to the LLM.
    /// </summary>
    public string Text { get; set; } = string.Empty;

    /// <summary>
    /// The text of the 'system' message. It's a prompt prepending each turn in a conversation.
    /// </summary>
    public string SystemText { get; set; } = string.Empty;

    /// <summary>
    /// the type of structured output resulting from this prompt
    /// </summary>
    public string RunStrategyType { get; set; } = string.Empty;
}
