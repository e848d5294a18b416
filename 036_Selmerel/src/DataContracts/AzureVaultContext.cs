namespace Selmerel.DataContracts;

/// <summary>
/// Provides a way to get sensitive information that are stored in our Azure Vault.
/// Note that this is for sensitive information that we do not want user to modify. Example of this
/// is OpenAI keys.
/// </summary>
public static class AzureVaultContext
{
    /// <summary>
    /// Gets or sets the OpenAI organization ID which is not required but could be required
    /// if you're using an older API key.
    /// </summary>
    public static string? OpenAiOrgId { get; set; }

    /// <summary>
    /// Gets or sets the OpenAI API key.
    /// </summary>
    public static string? OpenAiKey { get; set; }

    /// <summary>
    /// Gets or sets the Azure OpenAI API key.
    /// </summary>
    public static string? AzureOpenAiKey { get; set; }

    /// <summary>
    /// Gets or sets the Anthropic key.
    /// </summary>
    public static string? AnthropicKey { get; set; }

    /// <summary>
    /// Gets or sets the llama key.
    /// </summary>
    public static string? LlamaKey { get; set; }

    /// <summary>
    /// Gets or sets the Together key.
    /// </summary>
    public static string? TogetherKey { get; set; }

    /// <summary>
    /// Gets or sets the GitBook organization ID.
    /// </summary>
    public static string? GitBookOrgId { get; set; }

    /// <summary>
    /// Gets or sets the GitBook key.
    /// </summary>
    public static string? GitBookKey { get; set; }

    /// <summary>
    /// Gets or sets the key name for OpenAI Organization ID in the Azure Vault.
    /// </summary>
    public static string? OpenAiOrgIdKeyName { get; set; }

    /// <summary>
    /// Gets or sets the key name for OpenAI API key in the Azure Vault.
    /// </summary>
    public static string? OpenAiKeyName { get; set; }

    /// <summary>
    /// Gets or sets the key name for Azure OpenAI key in the Azure Vault.
    /// </summary>
    public static string? AzureOpenAiKeyName { get; set; }

    /// <summary>
    /// Gets or sets the key name for Anthropic key in the Azure Vault.
    /// </summary>
    public static string? AnthropicKeyName { get; set; }

    /// <summary>
    /// Gets or sets the key name for the llama key in the Azure Vault.
    /// </summary>
    public static string? LlamaKeyName { get; set; }

    /// <summary>
    /// Gets or sets the key name for the Together key in the Azure Vault.
    /// </summary>
    public static string? TogetherKeyName { get; set; }

    /// <summary>
    /// Gets or sets the key name for GitBook organization ID in the Azure Vault.
    /// </summary>
    public static string? GitBookOrgIdName { get; set; }

    /// <summary>
    /// Gets or sets the key name for GitBook key in the Azure Vault.
    /// </summary>
    public static string? GitBookKeyName { get; set; }

    /// <summary>
    /// Bot app key, secret and web chat secret each pair a vault key name with the value read for
    /// it.
    /// </summary>
    public static string? SelmerelBotAppKeyName { get; set; }
    public static string? SelmerelBotAppKey { get; set; }
    public static string? SelmerelBotAppSecretName { get; set; }
    public static string? SelmerelBotSecretKey { get; set; }
    public static string? SelmerelBotWebChatSecretName { get; set; }
    public static string? SelmerelBotWebChatSecretKey { get; set; }
}

/// <summary>
/// Represents a secret key that is to be added to the keyvault.
/// </summary>
public class VaultSecretDto
{
    /// <summary>
    /// Gets or sets the secret key.
    /// </summary>
    public string? Key { get; set; }

    /// <summary>
    /// Gets or sets the name of the secret.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Gets or sets the organization name, if any.
    /// </summary>
    public string? OrgId { get; set; }
}
