/*
 * Registers OpenAI options and a typed HTTP client for IOpenAIService in a service collection. The
 * caller's setup action is applied first. A later Configure step then fills in the API key and
 * organisation, but only when no key was set. The key comes from cluster configuration or, on a
 * server, from vault context values. The key lookup runs once, when the registration runs, not
 * each time the options are resolved.
 */
using System;
using System.Net.Http;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Betalgo.Ranul.OpenAI;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.Managers;

namespace OpenAI.GPT3.Extensions;

public static class OpenAIServiceCollectionExtensions
{
    public static IHttpClientBuilder AddOpenAIService(
        this IServiceCollection services,
        Action<OpenAIOptions> setupAction = null)
    {
        if (setupAction is null)
            services.AddOptions<OpenAIOptions>();
        else
            services.AddOptions<OpenAIOptions>().Configure(setupAction);
        var keys = GetApiKeys();

        // This registration is added after the caller's setup action, so it sets the key and
        // organisation only when the caller set no key.
        services.Configure<OpenAIOptions>(options =>
        {
            if (!string.IsNullOrEmpty(options.ApiKey))
                return;
            // When keys is null (no cluster key and not a server), both values are set to null.
            options.ApiKey = keys?.openAIKey;
            options.Organization = keys?.openAiOrg;
        });

        // The builder is returned so callers can further configure the typed client.
        return services.AddHttpClient<IOpenAIService, OpenAIService>();
    }

    private static (string? openAIKey, string? openAiOrg)? GetApiKeys()
    {
        var config = KeyVaultHelper.GetApiConfigFromCluster();

        // Cluster configuration wins whenever its key is non-empty; its organisation may still be
        // null.
        if (!string.IsNullOrEmpty(config?.OpenAIApiKey))
            return (config.OpenAIApiKey, config?.OpenAIOrg);

        return GetKeyVaultSecrets();
    }


    private static (string? openAIKey, string? openAiOrgId)? GetKeyVaultSecrets()
    {
        // Off the server this returns null, so the registration leaves the key empty.
        return JaldaLinContext.IsServer ? GetSecretForServer() : null;
    }

    private static (string? openAIKey, string? openAiOrgId) GetSecretForServer()
    {
        var openAIKey = AzureVaultContext.OpenAiKey;
        var openAiOrgId = AzureVaultContext.OpenAiOrgId;
        var openAiKeyName = AzureVaultContext.OpenAiKeyName;

        return (openAIKey, openAiOrgId);
    }
}
