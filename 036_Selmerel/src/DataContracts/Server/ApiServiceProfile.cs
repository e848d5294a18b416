namespace Selmerel.DataContracts.Server;

/// <summary>
/// Defines the constants for the ApiService names
/// </summary>
public class ApiServiceNames
{
    /// <summary>
    /// Each name matches the ApiServiceUrls member of the same name; add new services to both
    /// classes.
    /// </summary>
    public const string OpenAi = "openai";
    public const string Anthropic = "anthropic";
    public const string TogetherAi = "togetherai";
    public const string LlamaAi = "llamaai";
    public const string DeepSeek = "deepseek";
    public const string Gemini = "gemini";
    public const string GitBook = "gitbook";
    /// <summary>
    /// Landlord has no fixed URL; its ApiServiceUrls counterpart reads
    /// MultiTenancyConstants.ServerUri on each access rather than being a constant.
    /// </summary>
    public const string Landlord = "landlord";
}

/// <summary>
/// Defines the constants for the ApiService URLs
/// </summary>
public class ApiServiceUrls
{
    /// <summary>
    /// Gets the OpenAI API URL
    /// </summary>
    public const string OpenAi = "https://api.openai.com/";
    
    /// <summary>
    /// Gets the Anthropic API URL
    /// </summary>
    public const string Anthropic = "https://api.anthropic.com/";
    
    /// <summary>
    /// Gets the Together AI API URL
    /// </summary>
    public const string TogetherAi = "https://api.together.ai/";
    
    /// <summary>
    /// Gets the Llama AI API URL
    /// </summary>
    public const string LlamaAi = "https://api.llama.ai/";
    
    /// <summary>
    /// Gets the DeepSeek API URL
    /// </summary>
    public const string DeepSeek = "https://api.deepseek.com/";
    
    /// <summary>
    /// Gets the Gemini API URL
    /// </summary>
    public const string Gemini = "https://generativelanguage.googleapis.com/v1beta/openai/";
    
    /// <summary>
    /// Gets the GitBook API URL
    /// </summary>
    public const string GitBook = "https://api.gitbook.com/";
    
    /// <summary>
    /// Gets the landlord URL.
    /// </summary>
    public static string Landlord => Selmerel.Core.Multitenancy.MultiTenancyConstants.ServerUri;
}
