/*
 * Holds the names and URL templates used to query the GitBook API, and declares a provider that
 * yields concrete endpoint URLs. The constants cover settings-file keys for the access token and
 * the organization and site ids, plus JSON field names read from responses. URI templates take the
 * organization id as {0} and, for site-scoped calls, the site id as {1}, in string.Format style.
 */
using System;

namespace Selmerel.DataTransfer.GitBookChatBotService
{
    public static class GitBookChatBotServiceConstant
    {
        public const string ApiSettingsFile = "ApiSettings.json";

        public const string ApiAccessTokenKey = "GitBookAPIAccessToken";
        public const string GitBookOrganizationIdKey = "GitBookOrganizationId";
        public const string GitBookSiteIdKey = "GitBookSiteIdKey";
        public const string ApiResponseItems = "items";
        public const string ApiResponseId = "id";
        public const string ApiResponseTitle = "title";
        public const string ApiResponseAnswer = "answer";
        public const string ApiResponseAnswerText = "text";
        public const string ApiResponseError = "error";
        public const string ApiResponseErrorMessage = "message";
        public const string SelmerelDataStack = "Selmerel Data Stack";
        public const string SelmerelDataStackVersionTitle = "Selmerel Data Stack v";
        public const string ApiVersion = "Version";
        public const string ApiResponseSpace = "space";
        public const string ApiResponseMarkdown = "markdown";
    }

    public static class GitBookChatBotUriConstant
    {
        public const string GetSpacesUri = "https://api.gitbook.com/v1/orgs/{0}/sites/{1}/site-spaces";
        /// <summary>
        /// The ask endpoint asks for markdown through its query string.
        /// </summary>
        public const string SearchAskSpaceUri = "https://api.gitbook.com/v1/orgs/{0}/sites/{1}/ask?format=markdown";

        /// <summary>
        /// Only {0} appears here, so just the organization id is filled in and no site narrows the
        /// question.
        /// </summary>
        public const string SearchAskQuestionInOrganizationAllContentUri = "https://api.gitbook.com/v1/orgs/{0}/ask";
    }

    public interface IGitBookEndpointProvider
    {
        /// <summary>
        /// Each method mirrors one template above by name and by the ids it needs.
        /// </summary>
        string GetSpaces(string organizationId, string siteId);
        string SearchAskSpace(string organizationId, string siteId);
        string SearchAskQuestionInOrganizationAllContent(string organizationId);
    }
}
