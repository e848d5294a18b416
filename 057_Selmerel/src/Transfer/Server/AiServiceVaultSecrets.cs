/*
 * Builds a VaultSecretDto for a given AI service type. It reads that service's key and key name,
 * plus an organization id for OpenAi and GitBook, from AzureVaultContext. Each value passes
 * through EncryptedString separately before it is stored in the DTO.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Provides functionality to retrieve a vault secret based on the AI service type.
/// </summary>
public static class AiServiceVaultSecrets
{
    /// <summary>
    /// Sets the plain value on a new EncryptedString and returns its E property. Every DTO field
    /// goes through this one value at a time.
    /// </summary>
    private static string Encrypt(string value)
    {
        var encryptedString = new EncryptedString
        {
            Value = value
        };

        return encryptedString.E;
    }

    /// <summary>
    /// Each listed type gets a DTO from its own AzureVaultContext values, and OrgId stays unset for
    /// AzureOpenAi, Anthropic, Llama and Together. Any other enum value returns null, so callers
    /// must handle a null result.
    /// </summary>
    public static VaultSecretDto GetVaultSecret(AiServiceType context) => context switch
    {
        AiServiceType.OpenAi => new VaultSecretDto
        {
            Key    = Encrypt(AzureVaultContext.OpenAiKey),
            Name   = Encrypt(AzureVaultContext.OpenAiKeyName),
            OrgId  = Encrypt(AzureVaultContext.OpenAiOrgId),
        },
        AiServiceType.AzureOpenAi => new VaultSecretDto
        {
            Key    = Encrypt(AzureVaultContext.AzureOpenAiKey),
            Name   = Encrypt(AzureVaultContext.AzureOpenAiKeyName)
        },
        AiServiceType.Anthropic => new VaultSecretDto
        {
            Key    = Encrypt(AzureVaultContext.AnthropicKey),
            Name   = Encrypt(AzureVaultContext.AnthropicKeyName)
        },
        AiServiceType.Llama => new VaultSecretDto
        {
            Key  = Encrypt(AzureVaultContext.LlamaKey),
            Name = Encrypt(AzureVaultContext.LlamaKeyName)
        },
        AiServiceType.Together => new VaultSecretDto
        {
            Key    = Encrypt(AzureVaultContext.TogetherKey),
            Name   = Encrypt(AzureVaultContext.TogetherKeyName)
        },
        AiServiceType.GitBook => new VaultSecretDto
        {
            Key    = Encrypt(AzureVaultContext.GitBookKey),
            Name   = Encrypt(AzureVaultContext.GitBookKeyName),
            OrgId  = Encrypt(AzureVaultContext.GitBookOrgId)
        },
        _ => null
    };
}
