using System;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;

namespace Selmerel.DataTransfer.GitBookChatBotService;

/// <summary>
/// Configuration class for GitBook Chat - proxy configuration.
/// </summary>
public class GitBookConfig
{
    /// <summary>
    /// Null in proxy mode, where the proxy supplies authentication.
    /// </summary>
    public string? ApiAccessToken { get; set; }
    public string OrganizationId { get; set; } = null!;
    public string SiteId { get; set; } = null!;

    /// <summary>
    /// True only when the token, organization and site are all present and not just whitespace.
    /// </summary>
    public bool IsValid()
    {
        return !string.IsNullOrWhiteSpace(ApiAccessToken) &&
               !string.IsNullOrWhiteSpace(OrganizationId) &&
               !string.IsNullOrWhiteSpace(SiteId);
    }

}

/// <summary>
/// Factory class for creating GitBookConfig instances.
/// </summary>
public static class GitBookConfigFactory
{
    /// <summary>
    /// Creates a GitBookConfig from Azure KeyVault and AppConfig.
    /// </summary>
    /// <param name="appConfig">The application configuration containing GitBookSiteId.</param>
    /// <returns>A validated GitBookConfig instance.</returns>
    /// <exception cref="ArgumentNullException">Thrown when appConfig is null.</exception>
    /// <exception cref="InvalidOperationException">Thrown when required Vault or configuration values are missing.</exception>
    public static GitBookConfig CreateFromVault(AppConfig appConfig)
    {
        if (appConfig == null)
            throw new ArgumentNullException(nameof(appConfig));

        // The token and organization come from the vault context and the site from application
        // settings.
        var config = new GitBookConfig
        {
            ApiAccessToken = AzureVaultContext.GitBookKey,
            OrganizationId = AzureVaultContext.GitBookOrgId,
            SiteId = appConfig.GitBookSiteId
        };

        // Whether the token is required depends on the global proxy setting.
        ValidateConfigurationForCurrentMode(config);

        return config;
    }

    /// <summary>
    /// Creates a GitBookConfig for proxy mode.
    /// This method only requires OrganizationId and SiteId as the proxy handles authentication.
    /// </summary>
    /// <param name="appConfig">The application configuration containing GitBookSiteId.</param>
    /// <returns>A GitBook proxy config instance.</returns>
    /// <exception cref="ArgumentNullException">Thrown when appConfig is null.</exception>
    /// <exception cref="InvalidOperationException">Thrown when proxy configuration values are missing.</exception>
    public static GitBookConfig CreateForProxy(AppConfig appConfig)
    {
        if (appConfig == null)
            throw new ArgumentNullException(nameof(appConfig));
        
        // Proxy configs never carry a token, so IsValid is false for them and the check below only
        // covers organization and site.
        var config = new GitBookConfig
        {
            ApiAccessToken = null, // Proxy handles authentication
            OrganizationId = AzureVaultContext.GitBookOrgId,
            SiteId = appConfig.GitBookSiteId
        };

        // Validate proxy configuration
        if (string.IsNullOrWhiteSpace(config.OrganizationId) || string.IsNullOrWhiteSpace(config.SiteId))
        {
            throw new InvalidOperationException(
                "GitBook proxy configuration is incomplete. Please ensure GitBookOrgId is configured in Azure Key Vault and GitBookSiteId is set in AppConfig.");
        }

        return config;
    }

    /// <summary>
    /// Validates configuration based on the current proxy mode.
    /// </summary>
    /// <param name="config">The configuration to validate.</param>
    /// <exception cref="InvalidOperationException">Thrown when configuration values are missing.</exception>
    private static void ValidateConfigurationForCurrentMode(GitBookConfig config)
    {
        // In proxy mode a vault token may be absent; it is still copied into the config if
        // present.
        if (JaldaLinContext.UseProxyForApis)
        {
            // In proxy mode, only OrganizationId and SiteId are required
            if (string.IsNullOrWhiteSpace(config.OrganizationId) || string.IsNullOrWhiteSpace(config.SiteId))
            {
                throw new InvalidOperationException(
                    "GitBook proxy configuration is incomplete. Please ensure GitBookOrgId is configured in Azure Key Vault and GitBookSiteId is set in AppConfig.");
            }
        }
        else
        {
            // In non-proxy mode, all values including API token are required
            if (!config.IsValid())
            {
                throw new InvalidOperationException(
                    "GitBook configuration is incomplete. Please ensure GitBookKey, GitBookOrgId are configured in Azure Key Vault and GitBookSiteId is set in AppConfig.");
            }
        }
    }

    /// <summary>
    /// Creates a GitBookConfig from explicit parameters.
    /// </summary>
    /// <param name="apiAccessToken">The GitBook API access token.</param>
    /// <param name="organizationId">The GitBook organization ID.</param>
    /// <param name="siteId">The GitBook site ID.</param>
    /// <returns>A validated GitBookConfig instance.</returns>
    /// <exception cref="ArgumentException">Thrown when any parameter is null, empty, or whitespace.</exception>
    public static GitBookConfig Create(string apiAccessToken, string organizationId, string siteId)
    {
        var config = new GitBookConfig
        {
            ApiAccessToken = apiAccessToken,
            OrganizationId = organizationId,
            SiteId = siteId
        };

        // Throws ArgumentException here, while the vault-based factories throw
        // InvalidOperationException.
        if (!config.IsValid())
        {
            throw new ArgumentException(
                "All GitBook configuration values (apiAccessToken, organizationId, siteId) must be provided and non-empty.");
        }

        return config;
    }
}
