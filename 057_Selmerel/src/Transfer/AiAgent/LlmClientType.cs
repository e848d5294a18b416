namespace Selmerel.Transfer.AiAgent;

/// <summary>
/// Internal states of one model call, from the first call through waiting for input to completion.
/// </summary>
internal enum LlmCallProcessMode
{
    FirstCall,
    WaitingForInput,
    LlmCall,
    Completed
}

/// <summary>
/// A test case starts as Pending until an evaluation marks it Passed or Failed.
/// </summary>
public enum TestCaseState
{
    Pending,
    Passed,
    Failed
}

/// <summary>
/// Selects which model role serves a call; each member names the task it is used for.
/// </summary>
public enum LlmClientType
{
    CompletionLlm,      // Refinement and content generation
    ClassificationLlm,  // User intent recognition
    ThinkingLlm,        // Deep thinking model used on some of the critical points in the chat flow
    GenerationLlm,      // Complex output generation, e.g. mappings
    SummarizationLlm,   // Context and summarization calls, summarizes datasets for mapping generation
    OcrLlm,             // For Generic data extractor that uses OCR-to-text strategy (dedicated OCR LLM)
    CodingLlm           // Complex code generation
}
    
/// <summary>
/// Auto is the first member, so a default value of this type means Auto.
/// </summary>
public enum LlmDataFormat {
    Auto,
    Tabular,     // CSV-like format
    Json,
    Yaml,
    Semantic,    // Description-enriched format
    Markdown
}

/// <summary>
/// Auto is the first member here as well, so a default metadata format is Auto.
/// </summary>
public enum LlmMetaFormat {
    Auto,        // Automatically selects the best format based on metadata complexity
    Tabular,     // Simple metadata table
    Json,        // JSON representation
    JsonSchema,
    Yaml,
    Semantic,
    Markdown,
    CSharpClass, // C# class-like representation
    TypeScript,  // TypeScript interface-like representation
    Python
}
