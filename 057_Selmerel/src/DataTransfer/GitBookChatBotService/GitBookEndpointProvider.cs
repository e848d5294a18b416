using Selmerel.DataContracts.Server;

namespace Selmerel.DataTransfer.GitBookChatBotService;

/// <summary>
/// Provides endpoints for GitBook API services (proxy endpoints).
/// </summary>
internal class GitBookEndpointProvider : EndpointProviderBase, IGitBookEndpointProvider
{
    private readonly string _apiVersion;

    /// <summary>
    /// The version becomes the first path segment of every endpoint, for example "/v1/orgs/...".
    /// </summary>
    public GitBookEndpointProvider(string apiVersion = "v1")
    {
        _apiVersion = apiVersion;
    }

    /// <summary>
    /// Service name used by the base class when it formats endpoints.
    /// </summary>
    protected override string ApiServiceName => "gitbook";

    /// <summary>
    /// Gets the GitBook API endpoint for spaces.
    /// </summary>
    /// <param name="organizationId">The GitBook organization ID.</param>
    /// <param name="siteId">The GitBook site ID.</param>
    /// <returns>The formatted endpoint URL.</returns>
    public string GetSpaces(string organizationId, string siteId)
    {
        // The organization and site ids are inserted into the path as given, without escaping.
        return FormatEndpoint($"/{_apiVersion}/orgs/{organizationId}/sites/{siteId}/site-spaces");
    }

    /// <summary>
    /// Gets the URL of the gitbook ask space for a site.
    /// </summary>
    /// <param name="organizationId">The GitBook organization ID.</param>
    /// <param name="siteId">The GitBook site ID.</param>
    /// <returns>The formatted endpoint URL.</returns>
    public string SearchAskSpace(string organizationId, string siteId)
    {
        // Asks a question against one site and asks for the answer as markdown.
        return FormatEndpoint($"/{_apiVersion}/orgs/{organizationId}/sites/{siteId}/ask?format=markdown");
    }

    /// <summary>
    /// Gets the URL of the gitbook answer in the organization level.
    /// </summary>
    /// <param name="organizationId">The GitBook organization ID.</param>
    /// <returns>The formatted endpoint URL.</returns>
    public string SearchAskQuestionInOrganizationAllContent(string organizationId)
    {
        // Asks across all content of the organization rather than one site.
        return FormatEndpoint($"/{_apiVersion}/orgs/{organizationId}/ask");
    }
}
