/*
 * Client for the GitBook HTTP API that lists versioned documentation spaces and asks questions
 * against them. The constructor uses JaldaLinContext.UseProxyForApis to pick the base address and
 * validate the configuration. It also sets the Authorization header once, with a generated service
 * token for the proxy or the configured access token otherwise. Listing spaces sends a GET, keeps
 * items whose space title contains "Version" and sorts them by the number after it. Asking a
 * question posts JSON, requests an event stream and returns the last non-empty markdown answer
 * found in the stream's data lines.
 */
using Selmerel.Core;
using Selmerel.Core.Server;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Selmerel.DataTransfer.GitBookChatBotService;

public class GitBookProvider : IGitBookProvider
{
    /// <summary>
    /// Owned by this instance; its default headers are set once in the constructor and reused for
    /// every request.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly IGitBookEndpointProvider _endpointProvider;
    private readonly GitBookConfig _gitBookConfig;

    public GitBookProvider(GitBookConfig gitBookConfig)
    {
        _gitBookConfig = gitBookConfig
                         ?? throw new ArgumentNullException(nameof(gitBookConfig));

        var httpClientHandler = new HttpClientHandler();

        _httpClient = new HttpClient(httpClientHandler);
        // The base address is fixed at construction, so later changes to UseProxyForApis do not
        // affect an existing instance.
        _httpClient.BaseAddress = JaldaLinContext.UseProxyForApis
            ? new Uri(ServerConstants.AiProxyServiceUri)
            : new Uri("https://api.gitbook.com/");
        _endpointProvider = new GitBookEndpointProvider("v1");

        // Validation runs before the header is set, so invalid configuration throws before any
        // service token is generated.
        ValidateConfiguration();

        SetHttpClientRequestHeader();
    }

    /// <summary>
    /// Validates configuration based on whether proxy or direct API is being used.
    /// </summary>
    private void ValidateConfiguration()
    {
        if (JaldaLinContext.UseProxyForApis)
        {
            // The proxy path needs only OrganizationId and SiteId, since authorization then comes
            // from a generated service token.
            if (string.IsNullOrWhiteSpace(_gitBookConfig.OrganizationId) || string.IsNullOrWhiteSpace(_gitBookConfig.SiteId))
            {
                throw new ArgumentException("When using proxy, GitBook configuration requires OrganizationId and SiteId.",
                    nameof(_gitBookConfig));
            }
        }
        else
        {
            if (!_gitBookConfig.IsValid())
            {
                throw new ArgumentException("GitBook configuration is invalid. ApiAccessToken, OrganizationId, and SiteId are required.", 
                    nameof(_gitBookConfig));
            }
        }
    }

    /// <summary>
    /// Set the http client's request header's Authorization parameter based on proxy configuration
    /// </summary>
    private void SetHttpClientRequestHeader()
    {
        if (JaldaLinContext.UseProxyForApis)
        {
            // The token is generated once here and sent with every request this instance makes.
            var token = ServiceTokenGenerator.GenerateToken();
            _httpClient.DefaultRequestHeaders.Add("Authorization", $"Bearer {token}");
        }
        else if (!string.IsNullOrWhiteSpace(_gitBookConfig.ApiAccessToken))
        {
            // The scheme text comes from Localizable.Strings.Bearer1; when neither branch applies,
            // requests go out with no Authorization header.
            _httpClient.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue(Localizable.Strings.Bearer1, _gitBookConfig.ApiAccessToken);
        }
    }

    /// <summary>
    /// Returns a list of all available GitBook Spaces.
    /// In our implementation, a Space refers to a Version of the product and contains Documentation regarding that version.
    /// There's a new Space created with each version release.
    /// </summary>
    /// <returns></returns>
    public async Task<IEnumerable<GitBookSpaceDTO>> GetAllGitBookSpaces()
    {
        if (string.IsNullOrWhiteSpace(_gitBookConfig.OrganizationId) || string.IsNullOrWhiteSpace(_gitBookConfig.SiteId))
        {
            return Enumerable.Empty<GitBookSpaceDTO>();
        }

        var endpoint = _endpointProvider.GetSpaces(_gitBookConfig.OrganizationId, _gitBookConfig.SiteId);
        var response = await _httpClient.GetAsync(endpoint);

        // Non-success responses throw here, so ParseResponse's own status check does not trigger
        // on this path.
        if (!response.IsSuccessStatusCode)
        {
            throw new Exception(Localizable.Messages.HttpApiRequestFailed.Text);
        }

        var jsonObject = ParseResponse(response);

        return jsonObject is null
            ? Enumerable.Empty<GitBookSpaceDTO>()
            : GetGitBookSpacesList(jsonObject);
    }

    /// <summary>
    /// Parses a successful HTTP response into a JObject.
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    private static JObject? ParseResponse(HttpResponseMessage? response)
    {
        if (response is null || !response.IsSuccessStatusCode)
        {
            return null;
        }

        // Result blocks until the body is read; JObject.Parse throws if the body is not a JSON
        // object.
        var content = response.Content.ReadAsStringAsync().Result;
        return JObject.Parse(content); // Parse the JSON
    }

    private IEnumerable<GitBookSpaceDTO> GetGitBookSpacesList(JObject jsonObject)
    {
        if (jsonObject is null)
        {
            return Enumerable.Empty<GitBookSpaceDTO>();
        }

        // Expects a top-level "items" array; a response without it yields an empty list.
        var itemsList = jsonObject["items"];

        if (itemsList is not null)
        {
            var sortedList = SortListByVersionDesc(GetGitBookSpaceDtoList(itemsList));
            return sortedList;
        }

        return Enumerable.Empty<GitBookSpaceDTO>();
    }

    private static IEnumerable<GitBookSpaceDTO> GetGitBookSpaceDtoList(JToken itemsList)
    {
        // Only items with an id and a space title containing "Version" become DTOs; the query is
        // evaluated lazily when sorted.
        return itemsList.Where(IsItemValuesValid).Select(item =>
            new GitBookSpaceDTO
            {
                SpaceId = item["id"]?.ToString(),
                SpaceTitle = item["space"]?["title"]?.ToString()
            });
    }

    private IEnumerable<GitBookSpaceDTO> SortListByVersionDesc(
        IEnumerable<GitBookSpaceDTO> gitBookSpaceDtoList)
    {
        var tupleList = new List<(int, GitBookSpaceDTO)>();

        foreach (var dto in gitBookSpaceDtoList)
        {
            if (!string.IsNullOrWhiteSpace(dto.SpaceTitle))
            {
                var title = dto.SpaceTitle;
                // Skips "Version" plus one separator character, so the title "Version 12" gives
                // "12" and sorts as 12. Titles such as "Version 3.1" or "Docs Version 5" do not
                // parse as an integer and are dropped.
                var versionString = title.Substring("Version".Length + 1);
                if (int.TryParse(versionString, out var versionNumber))
                {
                    tupleList.Add((versionNumber, dto));
                }
            }
        }

        // Highest version first; OrderByDescending is stable, so equal numbers keep their input
        // order.
        return tupleList.OrderByDescending(item => item.Item1).Select(dto => dto.Item2);
    }

    private static bool IsItemValuesValid(JToken item)
    {
        // Contains is ordinal and case-sensitive, so a title like "version 5" is excluded.
        return !string.IsNullOrWhiteSpace(item["id"]?.ToString()) &&
               !string.IsNullOrWhiteSpace(item["space"]?["title"]?.ToString()) &&
               item["space"]["title"].ToString().Contains("Version");
    }

    /// <summary>
    /// GitBook method that calls the appropriate endpoint based on whether <see cref="spaceId"/> is set.
    /// </summary>
    /// <param name="question">Description</param>
    /// <param name="spaceId"> GitBook Space Id</param>
    /// <returns>Generated answer from the question</returns>
    public async Task<string> GetGitBookLensAnswer(string question, string spaceId)
    {
        // The space id is checked before the question, so when both are empty the missing-space
        // message is the one reported.
        if (string.IsNullOrWhiteSpace(spaceId))
        {
            throw new Exception(Localizable.Messages.UnableToObtainDocumentationSpaceId.Text);
        }

        ThrowExceptionIfQuestionIsEmpty(question);

        // Scoped by organization and site; the payload wraps the space id in a single-element list
        // and sends the state "all".
        var askUri = _endpointProvider.SearchAskSpace(_gitBookConfig.OrganizationId, _gitBookConfig.SiteId);

        var payload = new
        {
            question,
            spaceId = new List<string> { spaceId },
            state = new List<string> { "all" }
        };

        var parsedData = await GetGitBookResponse(askUri, payload);

        return parsedData;
    }

    private bool IsErrorResponse(JObject jsonObject)
    {
        return jsonObject["error"] is not null;
    }

    private string ReturnApiResponseErrorMessage(JObject jsonObject)
    {
        // Returns error.message when present and non-blank, otherwise an empty string.
        var errorNode = jsonObject["error"]?["message"];

        if (errorNode is not null && !string.IsNullOrWhiteSpace(errorNode.ToString()))
        {
            return errorNode.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// GitBook Lens User Question method that doesn't filter by version or SpaceId.
    /// </summary>
    /// <param name="question">User Question</param>
    /// <returns>Parsed Response String</returns>
    /// <exception cref="Exception"></exception>
    public async Task<string> GetGitBookLensAnswerOnAllContent(string question)
    {
        ThrowExceptionIfQuestionIsEmpty(question);

        // Only OrganizationId is used here; no site or space filter is applied.
        var askUri = _endpointProvider.SearchAskQuestionInOrganizationAllContent(_gitBookConfig.OrganizationId);

        var payload = new
        {
            question
        };

        var parsedData = await GetGitBookResponse(askUri, payload);

        return parsedData;
    }

    private static void ThrowExceptionIfQuestionIsEmpty(string question)
    {
        if (string.IsNullOrWhiteSpace(question))
        {
            throw new Exception(Localizable.Messages.InvalidOrEmptyQuestionField.Text);
        }
    }

    private async Task<string> GetGitBookResponse(string askUri, object payload)
    {
        // The JSON payload is posted with an Accept of text/event-stream. ResponseHeadersRead lets
        // the status be checked before the body is consumed as a stream.
        using var request = new HttpRequestMessage(HttpMethod.Post, askUri)
        {
            Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json")
        };

        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("text/event-stream"));

        using var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);

        if (!response.IsSuccessStatusCode)
        {
            // Only the status code is reported; the response body is not read on failure.
            throw new HttpRequestException($"GitBook API request failed: {response.StatusCode}");
        }

        return await ReadGitBookStreamingResponse(response);
    }

    private async Task<string> ReadGitBookStreamingResponse(HttpResponseMessage response)
    {
        if (response.Content is null)
            return string.Empty;

        var stream = await response.Content.ReadAsStreamAsync();
        // Both the stream and the reader are disposed when ProcessStream returns.
        await using (stream)
        using (var reader = new StreamReader(stream))
        {
            return await ProcessStream(reader);
        }
    }

    /// <summary>
    /// Each extracted markdown value replaces the previous one rather than being appended. For
    /// example, data lines carrying "A" then "AB" return "AB", and lines without markdown leave the
    /// value unchanged.
    /// </summary>
    private async Task<string> ProcessStream(StreamReader reader)
    {
        var fullAnswer = string.Empty;
        try
        {
            while (!reader.EndOfStream)
            {
                var line = await ReadNextLine(reader);
                if (!string.IsNullOrWhiteSpace(line))
                {
                    fullAnswer = ExtractMarkdownIfPresent(line, fullAnswer);
                }
            }

        }
        catch
        {
            //On exception return what has already been parsed
        }

        return fullAnswer.Trim();
    }

    private async Task<string> ReadNextLine(StreamReader reader)
    {
        var line = await reader.ReadLineAsync();
        return line?.Trim() ?? string.Empty;
    }

    private string ExtractMarkdownIfPresent(string line, string fullAnswer)
    {
        // Only server-sent-event data lines are considered; Substring(5) drops the "data:" prefix,
        // and lines such as "event:" are ignored.
        if (line.StartsWith("data:"))
        {
            var jsonData = line.Substring(5).Trim();
            if (TryParseMarkdown(jsonData, out var markdownText))
            {
                return markdownText;
            }
        }
        return fullAnswer;
    }

    private bool TryParseMarkdown(string jsonData, out string markdownText)
    {
        // Malformed JSON, or JSON without answer.answer.markdown, returns false, so that line
        // keeps the answer gathered so far.
        markdownText = string.Empty;

        try
        {
            var json = JObject.Parse(jsonData);
            markdownText = json["answer"]?["answer"]?["markdown"]?.ToString() ?? string.Empty;

            return !string.IsNullOrWhiteSpace(markdownText);
        }
        catch (Newtonsoft.Json.JsonReaderException)
        {
            return false;
        }
    }
}
