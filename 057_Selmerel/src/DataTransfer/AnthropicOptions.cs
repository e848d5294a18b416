namespace Selmerel.DataTransfer;

/// <summary>
/// Settings of the Anthropic messages API client. Endpoint is the model asked for when a call
/// names none; Role is the role the single-prompt calls send their prompt under.
/// </summary>
public class AnthropicOptions
{
    public const string SettingKey = "AnthropicAIServiceOptions";

    public string ApiKey { get; set; }

    /// <summary>
    /// When set, requests go straight to the service with the x-api-key header instead of through
    /// the AI proxy with the default authorization.
    /// </summary>
    public bool SkipDefaultAuth { get; set; }

    public string BaseDomain { get; set; } = "https://api.anthropic.com";

    /// <summary>
    /// Value of the anthropic-version header.
    /// </summary>
    public string ApiVersion { get; set; } = "2023-06-01";

    public string Endpoint { get; set; } = "claude-sonnet-4-5-20250929";

    public string Role { get; set; } = "user";
}
