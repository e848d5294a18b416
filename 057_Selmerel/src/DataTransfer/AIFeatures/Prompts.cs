/*
 * Each constant is a key naming a prompt, not the prompt text itself. The keys cover API
 * categories, endpoints, curl commands, base URL, and endpoints combined with curl.
 */
namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// Collection of prompt keys
/// </summary>
public static class Prompts
{

    public const string CategoriesPrompt = "ApiCategories";

    public const string EndpointsPrompt = "ApiEndpoints";

    public const string CurlCommandsPrompt = "ApiCurlCommands";

    public const string BaseUrlPrompt = "ApiBaseUrl";

    public const string EndpointsCurlPrompt = "ApiEndpointsCurl";

}
