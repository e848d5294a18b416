/*
 * Sends prompts and chat histories to the Anthropic Messages API over HTTP. It maps the replies
 * into LLMCompletionResponse, StreamingToken and OpenAI-style ChatCompletionCreateResponse
 * objects. Single-prompt calls build their request with CreateHttpRequest or
 * CreateStreamingHttpRequest. Chat arrays go through CallClaudeAsync, which moves system messages
 * into a top-level field and rewrites tool calls and tool results as content blocks before
 * BuildRequest sends them. Every request gets its auth and version headers from AddHeaders. Each
 * call links the caller's token with a timeout source: a timeout surfaces as CPException, while
 * other failures are wrapped in a plain Exception that carries any error message from the response
 * body.
 */
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;
using FunctionDefinition = Selmerel.Core.AI.Tools.FunctionDefinition;

namespace Selmerel.DataTransfer;

public class AnthropicAIService : IAnthropicAiService
{
    /// <summary>
    /// Created by the constructor over the handler chain from BuildClientHandler, with BaseAddress
    /// set from BaseDomain. Every request in this class is still given an absolute URL built from
    /// BaseDomain.
    /// </summary>
    private readonly HttpClient _httpClient;
    private readonly AnthropicOptions _settings;
    private string _defaultModelId;
    /// <summary>
    /// Shared by all instances for both request and response JSON. The anonymous payloads already
    /// use lowercase snake_case names such as max_tokens and tool_choice, and the camel-case policy
    /// only lowercases a first letter, so those names go out unchanged. WhenWritingNull drops null
    /// fields such as system, tools and tool_choice from the body. Case-insensitive matching
    /// applies when reading responses.
    /// </summary>
    private static readonly System.Text.Json.JsonSerializerOptions jsonSerializerOptions = new(System.Text.Json.JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = System.Text.Json.JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
        PropertyNameCaseInsensitive = true
    };

    /// <summary>
    /// ActivatorUtilitiesConstructor makes dependency injection pick this overload; it unwraps the
    /// options and forwards to the main constructor.
    /// </summary>
    [ActivatorUtilitiesConstructor]
    public AnthropicAIService(HttpClient httpClient, IOptions<AnthropicOptions> settings)
        : this(settings.Value, httpClient)
    {
    }

    /// <summary>
    /// settings must be non-null and BaseDomain must parse as an absolute URI, or the Uri
    /// constructor throws. The six-minute client timeout is an outer bound; each call also sets its
    /// own shorter limit through a linked token (100 seconds or 2 minutes by default).
    /// </summary>
    public AnthropicAIService(AnthropicOptions settings, HttpClient httpClient = null)
    {
        _settings = settings;
        _httpClient = new HttpClient(BuildClientHandler(settings));
        _httpClient.BaseAddress = new Uri(settings.BaseDomain);
        _httpClient.Timeout = TimeSpan.FromMinutes(6);
    }

    /// <summary>
    /// The handler chain puts AiApiLoggingHandler, constructed with the key and the SkipDefaultAuth
    /// flag, in front of an HttpClientHandler that uses manual client-certificate selection.
    /// </summary>
    private static AiApiLoggingHandler BuildClientHandler(AnthropicOptions options) =>
        new(options.ApiKey, options.SkipDefaultAuth)
        {
            InnerHandler = new HttpClientHandler
            {
                ClientCertificateOptions = ClientCertificateOption.Manual
            }
        };

    /// <summary>
    /// Takes only the first content block of type "text". A null response or missing content yields
    /// an empty string rather than null.
    /// </summary>
    public async Task<string> GetCompletionAsync(string prompt, CancellationToken token, AiSdkOptions options = null, EncryptedString authToken = null)
    {
        var message = await GetChatCompletionResponse(prompt, token, options, authToken);
        return message?.Content?.FirstOrDefault(c => c.Type == "text")?.Text ?? string.Empty;
    }

    /// <summary>
    /// Unlike the chat overload, Result holds only the first text block. Model reports the
    /// requested model, or the configured Endpoint when options is null. CalculateAndSetCost runs
    /// after every field has been filled.
    /// </summary>
    public async Task<LLMCompletionResponse> GetCompletionResponseAsync(string prompt, CancellationToken token, AiSdkOptions options = null, EncryptedString authToken = null)
    {
        var response = await GetChatCompletionResponse(prompt, token, options, authToken);
        var llmResponse = new LLMCompletionResponse
        {
            Result = response?.Content?.FirstOrDefault(c => c.Type == "text")?.Text ?? string.Empty,
            LogProbs = string.Empty,
            OutputTokens = response?.Usage.OutputTokens,
            InputTokens = response?.Usage.InputTokens,
            PerplexityScore = 0,
            Model = options?.Model ?? _settings.Endpoint,
            Provider = "Anthropic"
        };

        llmResponse.CalculateAndSetCost();
        return llmResponse;
    }

    /// <summary>
    /// Sends one prompt and returns the parsed reply, or an empty AnthropicApiResponse when the
    /// body deserializes to null.
    /// </summary>
    private async Task<AnthropicApiResponse> GetChatCompletionResponse(string prompt, CancellationToken token, AiSdkOptions options = null, EncryptedString authToken = null)
    {
        var responseContent = string.Empty;

        try
        {
            // With options absent the limit is 100 seconds; with options present its Timeout is
            // used as given. The linked token fires on whichever comes first, the timeout or the
            // caller's cancellation.
            var timeout = options is null ? TimeSpan.FromSeconds(100) : options.Timeout;
            using var timeoutTokenSource = new CancellationTokenSource(timeout);
            using var linkedToken = CancellationTokenSource.CreateLinkedTokenSource(timeoutTokenSource.Token, token);

            // CreateHttpRequest always targets BaseDomain/v1/messages. On the proxy setting
            // AddHeaders adds a bearer token and no x-api-key, so Remove returns false below and
            // authToken is not applied.
            var request = CreateHttpRequest(prompt, options);
            // Use the passed auth token if provided, otherwise fall back to the default from settings
            if (authToken is not null && request.Headers.Remove("x-api-key")) request.Headers.Add("x-api-key", authToken.Value);
            var response = await _httpClient.SendAsync(request, linkedToken.Token);
            // The body is read before EnsureSuccessStatusCode so that an error status still leaves
            // the JSON body in responseContent for the catch block below.
            responseContent = await response.Content.ReadAsStringAsync();
            response.EnsureSuccessStatusCode();

            var result = System.Text.Json.JsonSerializer.Deserialize<AnthropicApiResponse>(responseContent, jsonSerializerOptions);
            return result ?? new AnthropicApiResponse();
        }
        catch (TaskCanceledException) when (!token.IsCancellationRequested)
        {
            // Only a cancellation not requested by the caller gets here: the per-call timeout or
            // the client's own timeout. Caller cancellation skips this filter and falls through to
            // the general catch, where it is wrapped. The CPException thrown here is not caught by
            // the sibling catch below.
            throw new CPException(Selmerel.Localization.Localizable.Messages.RequestTimedOut.Text);
        }
        catch (Exception e)
        {
            // Every other failure, including HTTP error statuses and JSON errors, becomes a plain
            // Exception. For example, a 400 response with body {"error":{"message":"bad"}}
            // produces "Request failed: <status message>: bad".
            string errorDetail = null;

            // Try to extract error details from response content
            if (!string.IsNullOrWhiteSpace(responseContent))
            {
                errorDetail = HandleErrorDetail(responseContent, errorDetail);
            }

            throw new Exception($"Request failed: {e.Message}{(errorDetail != null ? $": {errorDetail}" : string.Empty)}");
        }
    }

    /// <summary>
    /// Returns error.message from a JSON body, or the passed-in errorDetail unchanged when that
    /// path is missing. Every parse problem is swallowed: invalid JSON, null content (Parse throws
    /// on null) and a non-string message (GetString throws) all return the input value.
    /// </summary>
    private static string HandleErrorDetail(string responseContent, string errorDetail)
    {
        try
        {
            using var doc = System.Text.Json.JsonDocument.Parse(responseContent);
            if (doc.RootElement.TryGetProperty("error", out var err) &&
                err.TryGetProperty("message", out var msg))
            {
                errorDetail = msg.GetString();
            }
        }
        catch
        {
            // If we can't parse the error, just use the basic error message
        }

        return errorDetail;
    }

    /// <summary>
    /// Chat overload that supports tools. Result joins every text block, and FunctionCalls holds
    /// one entry per tool_use block in the reply.
    /// </summary>
    public async Task<LLMCompletionResponse> GetCompletionResponseAsync(
        ChatMessage[] messages,
        CancellationToken token,
        AiSdkOptions opts = null,
        EncryptedString authToken = null)
    {
        AnthropicApiResponse apiResponse = await CallClaudeAsync(messages, token, opts, authToken);

        var llmResponse = new LLMCompletionResponse
        {
            Result = ConcatTextBlocks(apiResponse),
            OutputTokens = apiResponse.Usage.OutputTokens,
            InputTokens = apiResponse.Usage.InputTokens,
            LogProbs = string.Empty,
            PerplexityScore = 0,
            FunctionCalls = BuildFunctionCalls(apiResponse),
            Model = opts?.Model ?? _settings.Endpoint,
            Provider = "Anthropic"
        };

        llmResponse.CalculateAndSetCost();
        return llmResponse;
    }

    /// <summary>
    /// Builds and sends a Messages API request from a whole chat history, returning the parsed
    /// reply or throwing.
    /// </summary>
    private async Task<AnthropicApiResponse> CallClaudeAsync(ChatMessage[] messages, CancellationToken token, AiSdkOptions opts, EncryptedString authToken)
    {
        string responseContent = string.Empty;
        try
        {
            // The timeout falls back to 100 seconds when opts or its Timeout is null.
            using var linked = BuildLinkedCts(token, opts?.Timeout);
            // tools is null when no tools were supplied. The tool list and tool_choice are sent
            // only when at least one tool parsed and no message has role "tool", so a request
            // whose history already holds a tool result goes out without tools.
            IReadOnlyList<AnthropicTool> tools = BuildTools(opts);

            // Build Claude message list (skip tool msgs when tool list is absent)
            bool includeTools = ShouldTransmitToolList(messages, tools);
            // Role matching is case-insensitive. Non-blank system texts are joined with a blank
            // line between them: "A" and "B" give "A\n\nB". With no system messages the value is
            // null and the field is omitted. If every system message is blank, it is an empty
            // string instead.
            var systemMsgs = messages.Where(m => string.Equals(m.Role?.Value, "system", StringComparison.OrdinalIgnoreCase)).ToList();
            string systemPrompt = systemMsgs.Count > 0
                ? string.Join("\n\n", systemMsgs.Select(m => m.Content).Where(c => !string.IsNullOrWhiteSpace(c)))
                : null;
            // Keeps the original order. Plain messages with blank content turn into null in
            // ToClaudeMessage and are dropped here.
            var claudeMsgs = messages.Where(m => !string.Equals(m.Role?.Value, "system", StringComparison.OrdinalIgnoreCase))
                .Select(ToClaudeMessage).Where(x => x is not null).ToList();

            // Defaults are 1500 max tokens and temperature 0.0. A tool_choice of type "any" asks
            // the API to make the model call one of the supplied tools.
            var payload = new
            {
                model = opts?.Model ?? _settings.Endpoint,
                max_tokens = opts?.MaxTokens ?? 1500,
                temperature = opts?.Temperature ?? 0.0,
                system = systemPrompt,
                tools = includeTools ? tools : null,
                tool_choice = includeTools ? new { type = "any" } : null,
                messages = claudeMsgs
            };

            // BuildRequest picks between the proxy route and the direct route. On the proxy route
            // no x-api-key header exists, so authToken is ignored there.
            using var request = BuildRequest(payload);
            // override API key only when provided
            if (authToken is not null && request.Headers.Remove("x-api-key")) request.Headers.Add("x-api-key", authToken.Value);
            var response = await _httpClient.SendAsync(request, linked.Token);
            // Read with the linked token so a slow body still respects the timeout. The body is
            // read before the status check so the catch can extract error details.
            responseContent = await response.Content.ReadAsStringAsync(linked.Token);
            response.EnsureSuccessStatusCode();

            var result = System.Text.Json.JsonSerializer.Deserialize<AnthropicApiResponse>(
                responseContent,
                jsonSerializerOptions);

            // A null body throws here, and the catch below rewraps it as "Request failed: Claude
            // responded with an empty body/error".
            return result ??
                   throw new InvalidOperationException("Claude responded with an empty body/error");
        }
        catch (TaskCanceledException) when (!token.IsCancellationRequested)
        {
            throw new CPException(Selmerel.Localization.Localizable.Messages.RequestTimedOut.Text);
        }
        catch (Exception e)
        {
            string errorDetail = null;

            // Try to extract error details from response content
            if (!string.IsNullOrWhiteSpace(responseContent))
            {
                errorDetail = HandleErrorDetail(responseContent, errorDetail);
            }

            throw new Exception($"Request failed: {e.Message}{(errorDetail != null ? $": {errorDetail}" : string.Empty)}");
        }
    }

    /// <summary>
    /// The proxy URL is used under the same condition that makes AddHeaders send a bearer token, so
    /// the proxy route always pairs with that token. For example, a BaseDomain of X gives
    /// X/api/v2/aiproxy/anthropic/v1/messages on the proxy route and X/v1/messages otherwise.
    /// </summary>
    private HttpRequestMessage BuildRequest(object payload)
    {
        var baseUrl = JaldaLinContext.UseProxyForApis && !_settings.SkipDefaultAuth
            ? $"{_settings.BaseDomain}/{"api/v2/aiproxy"}/{"anthropic"}/v1/messages"
            : _settings.BaseDomain + "/v1/messages";


        var request = new HttpRequestMessage(HttpMethod.Post, baseUrl);
        var json = System.Text.Json.JsonSerializer.Serialize(payload, jsonSerializerOptions);
        request.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
        AddHeaders(request);
        return request;
    }

    /// <summary>
    /// The returned source cancels when the caller cancels or when the timeout elapses; the timeout
    /// defaults to 100 seconds when none is given.
    /// </summary>
    private static CancellationTokenSource BuildLinkedCts(CancellationToken outer, TimeSpan? timeout) =>
        CancellationTokenSource.CreateLinkedTokenSource(
            outer,
            new CancellationTokenSource(timeout ?? TimeSpan.FromSeconds(100)).Token);

    /// <summary>
    /// True only when there is at least one tool and no message has role "tool" in any casing. An
    /// empty message list counts as having no tool messages.
    /// </summary>
    private static bool ShouldTransmitToolList(IEnumerable<ChatMessage> msgs, IReadOnlyCollection<AnthropicTool> tools) =>
        tools is { Count: > 0 } && msgs.All(m => !string.Equals(m.Role?.Value, "tool", StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Order matters: a tool result is checked first, then an assistant message with tool calls,
    /// and anything else passes through with its role and content. A plain message with blank
    /// content returns null so the caller drops it.
    /// </summary>
    private static object ToClaudeMessage(ChatMessage m)
    {
        if (IsToolResult(m))
            return AsToolResult(m);

        if (IsAssistantWithToolUse(m))
            return AsAssistantToolUse(m);

        return string.IsNullOrWhiteSpace(m.Content)
            ? null
            : new { role = m.Role, content = m.Content };
    }

    private static bool IsToolResult(ChatMessage m) =>
        string.Equals(m.Role?.Value, "tool", StringComparison.OrdinalIgnoreCase);

    private static bool IsAssistantWithToolUse(ChatMessage m) =>
        string.Equals(m.Role?.Value, "assistant", StringComparison.OrdinalIgnoreCase) && (m.ToolCalls?.Any() ?? false);

    /// <summary>
    /// A tool reply is sent with role "user" and a single tool_result block tied to the originating
    /// call by ToolCallId. Its content is trimmed, and null content becomes an empty string.
    /// </summary>
    private static object AsToolResult(ChatMessage m) =>
        new
        {
            role = "user",
            content = new[]
            {
                new
                {
                    type = "tool_result",
                    tool_use_id = m.ToolCallId,
                    content = m.Content?.Trim() ?? string.Empty
                }
            }
        };

    /// <summary>
    /// ToArray runs the lazy block iterator now, so the serializer sees a concrete array.
    /// </summary>
    private static object AsAssistantToolUse(ChatMessage m) =>
        new
        {
            role = "assistant",
            content = BuildAssistantBlocks(m).ToArray()
        };

    /// <summary>
    /// Any non-blank text comes first, followed by one tool_use block per tool call in list order.
    /// A null ToolCalls list yields text only.
    /// </summary>
    private static IEnumerable<object> BuildAssistantBlocks(ChatMessage m)
    {
        if (!string.IsNullOrWhiteSpace(m.Content))
            yield return new { type = "text", text = m.Content };

        var calls = m.ToolCalls ?? Enumerable.Empty<ToolCall>(); // Use Enumerable.Empty directly
        foreach (var tc in calls)
        {
            yield return new
            {
                type = "tool_use",
                id = tc.Id,
                name = tc.FunctionCall.Name,
                input = SafeDict(tc.FunctionCall.Arguments)
            };
        }
    }

    /// <summary>
    /// Converts a call's argument string into the object required for a tool_use input. Blank text,
    /// JSON that is not an object (such as [1,2]) and invalid JSON all give an empty dictionary.
    /// Values in a parsed object come back as JsonElement, because System.Text.Json deserializes
    /// object-typed values that way.
    /// </summary>
    private static Dictionary<string, object> SafeDict(string raw)
    {
        if (string.IsNullOrWhiteSpace(raw))
            return new Dictionary<string, object>();

        try
        {
            using var doc = System.Text.Json.JsonDocument.Parse(raw);
            if (doc.RootElement.ValueKind != System.Text.Json.JsonValueKind.Object)
                return new Dictionary<string, object>();

            return System.Text.Json.JsonSerializer
                       .Deserialize<Dictionary<string, object>>(raw, jsonSerializerOptions)
                   ?? new Dictionary<string, object>();
        }
        catch
        {
            return new Dictionary<string, object>();
        }
    }

    /// <summary>
    /// Returns null when no tools are given. Otherwise it returns the tools that could be
    /// converted, which may be an empty list.
    /// </summary>
    private static IReadOnlyList<AnthropicTool> BuildTools(AiSdkOptions opts)
    {
        var source = (List<object>)opts?.Tools;
        if (source is null || source.Count == 0)
            return null;

        // Used for any tool that declares no parameters: an object schema with no properties and
        // no required fields.
        var emptySchema = System.Text.Json.JsonDocument.Parse(
                """{ "type":"object","properties":{},"required":[]}""")
            .RootElement;

        return source.Select(r =>
            {
                try
                {
                    // Serialized with default options, so the property lookups below are
                    // case-sensitive against the names the tool object produces. An OpenAI-style
                    // wrapper {"type":"function","function":{...}} is unwrapped through its
                    // "function" property; any other shape is read directly.
                    var je = System.Text.Json.JsonSerializer.SerializeToElement(r);
                    var fn = je.TryGetProperty("function", out var f) ? f : je;
                    var schema = fn.TryGetProperty("parameters", out var p) ? p : emptySchema;

                    return new AnthropicTool(
                        fn.GetProperty("name").GetString() ?? "unknown",
                        fn.GetProperty("description").GetString() ?? "",
                        schema);
                }
                catch
                {
                    // A missing name or description makes GetProperty throw, which lands here. The
                    // resulting null is removed by OfType, so one bad tool does not fail the whole
                    // request.
                    return null;
                }
            })
            .OfType<AnthropicTool>()
            .ToList();
    }

    /// <summary>
    /// Joins every text block with no separator: blocks "Hel" and "lo" give "Hello".
    /// </summary>
    private static string ConcatTextBlocks(AnthropicApiResponse api) =>
        string.Concat(api.Content
            .Where(c => c.Type == "text")
            .Select(c => c.Text));

    /// <summary>
    /// Each tool_use block becomes a ToolCall of type "function" with the block's id and name, and
    /// its Input re-serialized to a JSON string, before conversion to FunctionDefinition. The
    /// result is an empty array when there are no tool_use blocks.
    /// </summary>
    private static FunctionDefinition[] BuildFunctionCalls(AnthropicApiResponse api) =>
        api.Content
            .Where(c => c.Type == "tool_use")
            .Select(c => new ToolCall
                {
                    Id = c.Id,
                    Type = "function",
                    FunctionCall = new FunctionCall
                    {
                        Name = c.Name,
                        Arguments = System.Text.Json.JsonSerializer.Serialize(c.Input)
                    }
                }
                .ToFunctionDefinition())
            .ToArray();

    /// <summary>
    /// Generates a completion as a streaming response.
    /// </summary>
    public async IAsyncEnumerable<string> StreamCompletionAsync(string prompt, [EnumeratorCancellation] CancellationToken token, AiSdkOptions options = null, EncryptedString authToken = null)
    {
        // Use the new unified streaming method
        await foreach (var tokenResponse in StreamCompletionResponseAsync(prompt, token, options, authToken))
        {
            // Content is null for chunks without a text delta and for the final completion token,
            // so consumers can receive null strings.
            yield return tokenResponse.Content;
        }
    }

    /// <summary>
    /// Generates a completion as a streaming response with full token metadata.
    /// </summary>
    public async IAsyncEnumerable<StreamingToken> StreamCompletionResponseAsync(string prompt, [EnumeratorCancellation] CancellationToken token, AiSdkOptions options = null, EncryptedString authToken = null)
    {
        // Build a temporary chat array from the simple string input
        var chatMessages = new[]
        {
            new ChatMessage("user", prompt)
        };
        // Reuse the existing chat streaming logic
        await foreach (var response in StreamChatCompletionResponse(
                           chatMessages.FirstOrDefault()?.Content ??
                           string.Empty, token, options, authToken))
        {
            // The array's only element holds the prompt, so the prompt reaches
            // StreamChatCompletionResponse unchanged, with null turned into an empty string.
            yield return response;
        }
    }

    /// <summary>
    /// Generates a completion as a streaming response with full chat response data.
    /// </summary>
    public async IAsyncEnumerable<ChatCompletionCreateResponse>
        GetChatCompletionStreamAsync(ChatCompletionCreateRequest request,
            [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // Extract the prompt from the request messages
        var prompt = request.Messages.FirstOrDefault()?.Content ?? string.Empty;

        // Use the internal streaming method and transform each StreamingToken into a ChatCompletionCreateResponse
        await foreach (var streamingToken in StreamCompletionResponseAsync(prompt, cancellationToken))
        {
            // Only the first request message becomes the prompt, and no options are passed, so
            // each call uses the configured model and role, 1500 max tokens, temperature 0 and a
            // 2-minute timeout. Every streamed token becomes a separate response with a new random
            // Id. A fixed model name is used when the token carries none.
            var response = new ChatCompletionCreateResponse
            {
                Id = Guid.NewGuid().ToString(),
                CreatedAtUnix = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                Model = streamingToken.Model ?? "claude-sonnet-4-5-20250929",
                Choices = new List<ChatChoiceResponse>
                {
                    new()
                    {
                        // FinishReason stays null until the completing token, which falls back to
                        // "stop" when it has no reason of its own.
                        Index = 0,
                        Message = new ChatMessage(
                            "assistant",
                            streamingToken.Content ?? string.Empty),
                        FinishReason =
                            streamingToken.IsComplete
                                ? streamingToken.FinishReason ?? "stop"
                                : null
                    }
                },
                // Convert streaming token usage into OpenAI-style stats
                Usage = (streamingToken.IsComplete &&
                         streamingToken.Usage is not null)
                    ? new UsageResponse
                    {
                        PromptTokens = streamingToken.Usage.GetValueOrDefault("InputTokens", 0),
                        CompletionTokens = streamingToken.Usage.GetValueOrDefault("OutputTokens", 0),
                        TotalTokens = streamingToken.Usage.GetValueOrDefault("TotalTokens", 0)
                    }
                    : null
            };

            // Usage is filled only on a completing token that carries usage; every other response
            // has null Usage.
            yield return response;
        }
    }

    /// <summary>
    /// Streams a completion from a prompt (internal implementation using Claude API)
    /// </summary>
    private async IAsyncEnumerable<StreamingToken>
        StreamChatCompletionResponse(
            string prompt,
            [EnumeratorCancellation] CancellationToken token,
            AiSdkOptions options = null,
            EncryptedString authToken = null)
    {
        // Declared outside the try so the finally block can dispose whatever still owns the
        // connection. They are nulled once the reader takes over.
        HttpResponseMessage httpResponse = null;
        StreamReader reader = null;
        Stream responseStream = null;

        try
        {
            // The default timeout here is 2 minutes. Both using sources are disposed when this try
            // block ends, so the timeout covers only connecting and reading headers; the read loop
            // below watches the caller's token alone.
            var timeout = options?.Timeout ?? TimeSpan.FromMinutes(2);
            using var timeoutTokenSource = new CancellationTokenSource(timeout);
            using var linkedToken = CancellationTokenSource.CreateLinkedTokenSource(timeoutTokenSource.Token, token);

            var request = CreateStreamingHttpRequest(prompt, options);
            // Use the passed auth token if provided, otherwise fall back to the default from settings
            if (authToken is not null && request.Headers.Remove("x-api-key")) request.Headers.Add("x-api-key", authToken.Value);

            // ResponseHeadersRead returns as soon as headers arrive, so the body can be read line
            // by line as the server sends it.
            httpResponse = await _httpClient.SendAsync(
                request,
                HttpCompletionOption.ResponseHeadersRead,
                linkedToken.Token);

            if (!httpResponse.IsSuccessStatusCode)
            {
                // A failed read leaves errorContent null, and HandleErrorDetail then returns null,
                // so the message just omits the detail.
                string errorContent = null;
                try
                {
                    errorContent = await httpResponse.Content.ReadAsStringAsync(linkedToken.Token);
                }
                catch
                {
                    // If we can't read the response, just use the basic error message
                }

                var errorDetail = HandleErrorDetail(errorContent, null);
                // This exception is caught by the general catch below and wrapped again, giving
                // "Streaming request failed: Streaming request failed with status ...".
                throw new Exception(
                    $"Streaming request failed with status {httpResponse.StatusCode}: {httpResponse.ReasonPhrase}{(errorDetail != null ? $": {errorDetail}" : string.Empty)}");
            }

            // The StreamReader disposes the stream it wraps by default, which is why the stream
            // and response are nulled here and left to the reader.
            responseStream = await httpResponse.Content.ReadAsStreamAsync(linkedToken.Token);
            reader = new StreamReader(responseStream);
            httpResponse = null; // Transfer ownership
            responseStream = null; // Transfer ownership
        }
        catch (TaskCanceledException) when (!token.IsCancellationRequested)
        {
            // As in the non-streaming calls, only a timeout rather than caller cancellation
            // becomes CPException.
            throw new CPException(Selmerel.Localization.Localizable.Messages.RequestTimedOut.Text);
        }
        catch (Exception e)
        {
            throw new Exception($"Streaming request failed: {e.Message}");
        }

        if (reader is null)
        {
            yield break;
        }

        // model keeps the first non-empty model name seen, and usage keeps the most recent usage
        // seen. Both are reported on the final [DONE] token.
        string model = null;
        AnthropicUsage usage = null;

        try
        {
            // Ends at the end of the stream or on caller cancellation. A cancellation during a
            // read ends the sequence quietly instead of throwing.
            while (!reader.EndOfStream && !token.IsCancellationRequested)
            {
                string line;
                try
                {
                    line = await reader.ReadLineAsync(token);
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    yield break;
                }

                // Blank separator lines and lines without the data prefix, such as event: lines,
                // are skipped.
                if (string.IsNullOrEmpty(line))
                    continue;

                // Anthropic streaming format: each line starts with "data: "
                if (!line.StartsWith("data: "))
                    continue;

                // Strips the six-character "data: " prefix.
                var data = line.Substring(6); // Remove "data: " prefix

                // Check for end of stream
                if (data == "[DONE]")
                {
                    // The [DONE] marker yields a last token with null content and the accumulated
                    // usage, then ends the stream. For example, 12 input and 30 output tokens give
                    // a TotalTokens of 42.
                    yield return new StreamingToken
                    {
                        Content = null,
                        IsComplete = true,
                        Model = model,
                        Usage = usage != null
                            ? new Dictionary<string, int>
                            {
                                ["InputTokens"] = usage.InputTokens,
                                ["OutputTokens"] = usage.OutputTokens,
                                ["TotalTokens"] = usage.InputTokens + usage.OutputTokens
                            }
                            : null,
                        FinishReason = "stop"
                    };
                    yield break;
                }

                // A line that is not valid JSON is skipped rather than ending the stream.
                AnthropicStreamingResponse parsedData = null;
                try
                {
                    parsedData =
                        System.Text.Json.JsonSerializer.Deserialize<
                            AnthropicStreamingResponse>(data, jsonSerializerOptions);
                }
                catch (System.Text.Json.JsonException)
                {
                    // Skip malformed JSON
                    continue;
                }

                if (parsedData is null)
                    continue;

                // Update model and usage data if available
                if (string.IsNullOrEmpty(model) &&
                    !string.IsNullOrEmpty(parsedData.Model))
                {
                    model = parsedData.Model;
                }


                if (parsedData.Usage is not null)
                {
                    // A later chunk with usage replaces the earlier one.
                    usage = parsedData.Usage;
                }

                // Check if this is the final chunk
                bool isComplete = !string.IsNullOrEmpty(parsedData.StopReason);
                // Uses the first text item in the delta. Chunks without one still yield a token
                // whose Content is null.
                var content = parsedData.Delta?.Content?.FirstOrDefault(c => c.Type == "text")?.Text;

                // A chunk with a stop reason is marked complete but does not end the loop; reading
                // continues until the end of the stream or [DONE]. Usage is attached only when
                // this chunk both completes and carries usage.
                yield return new StreamingToken
                {
                    Content = content,
                    IsComplete = isComplete,
                    Model = model,
                    FinishReason = parsedData.StopReason,
                    Usage = isComplete && parsedData.Usage != null
                        ? new Dictionary<string, int>
                        {
                            ["InputTokens"] = parsedData.Usage.InputTokens,
                            ["OutputTokens"] = parsedData.Usage.OutputTokens,
                            ["TotalTokens"] = parsedData.Usage.InputTokens + parsedData.Usage.OutputTokens
                        }
                        : null,
                    Metadata = new Dictionary<string, object>
                    {
                        ["IsLastChunk"] = isComplete
                    }
                };
            }
        }
        finally
        {
            // Because this is an async iterator, the finally block also runs when a consumer stops
            // enumerating early and disposes the enumerator. After the handover only reader is
            // non-null here.
            responseStream?.Dispose();
            httpResponse?.Dispose();
            reader?.Dispose();
        }
    }

    /// <summary>
    /// Creates an HTTP request for Anthropic streaming API
    /// </summary>
    private HttpRequestMessage CreateStreamingHttpRequest(string prompt, AiSdkOptions options)
    {
        // Always uses the configured Endpoint as the model, even when options names another one.
        // The role comes from settings, and stream = true asks the API for server-sent events.
        var payload = new
        {
            model = _settings.Endpoint,
            messages = new[] { new { role = _settings.Role, content = prompt } },
            max_tokens = options?.MaxTokens ?? 1500,
            temperature = options?.Temperature ?? 0.0,
            stream = true
        };

        // GetEndpointUrl has no proxy prefix, so streaming always posts to the direct messages
        // path.
        var request = new HttpRequestMessage(HttpMethod.Post, GetEndpointUrl()) { Content = new StringContent(System.Text.Json.JsonSerializer.Serialize(payload, jsonSerializerOptions), System.Text.Encoding.UTF8, "application/json") };

        AddHeaders(request);
        return request;
    }

    /// <summary>
    /// Creates an HTTP request for Anthropic API requests (non-streaming)
    /// </summary>
    private HttpRequestMessage CreateHttpRequest(string prompt, AiSdkOptions options)
    {
        // Same body as the streaming request minus the stream flag, except that options.Model may
        // override the configured Endpoint here.
        var payload = new
        {
            model = options?.Model ?? _settings.Endpoint,
            messages = new[] { new { role = _settings.Role, content = prompt } },
            max_tokens = options?.MaxTokens ?? 1500,
            temperature = options?.Temperature ?? 0.0
        };

        var request = new HttpRequestMessage(HttpMethod.Post, GetEndpointUrl()) { Content = new StringContent(System.Text.Json.JsonSerializer.Serialize(payload, jsonSerializerOptions), System.Text.Encoding.UTF8, "application/json") };

        AddHeaders(request);
        return request;
    }

    /// <summary>
    /// Adds required headers for Anthropic API requests
    /// </summary>
    private void AddHeaders(HttpRequestMessage request)
    {
        // The version header is always sent. Only one auth header is added: on the proxy route a
        // freshly generated service token for each request, otherwise the configured key in
        // x-api-key. The callers' Remove("x-api-key") depends on this choice.
        request.Headers.Add("anthropic-version", _settings.ApiVersion);
        if (JaldaLinContext.UseProxyForApis && !_settings.SkipDefaultAuth)
        {
            var serviceToken = Selmerel.Core.Server.ServiceTokenGenerator.GenerateToken();
            request.Headers.Add("Authorization", $"Bearer {serviceToken}");
        }
        else
        {
            request.Headers.Add("x-api-key", _settings.ApiKey);
        }
    }

    /// <summary>
    /// Gets the appropriate endpoint URL for the current configuration
    /// </summary>
    private string GetEndpointUrl()
    {
        // Direct messages URL with no proxy path.
        return $"{_settings.BaseDomain}/v1/messages";
    }

    /// <summary>
    /// Gets a chat completion response with enhanced error reporting.
    /// </summary>
    public async Task<ChatCompletionCreateResponse>
        GetChatCompletionAsync(ChatCompletionCreateRequest request,
            CancellationToken cancellationToken = default)
    {
        // Passes every request message, with no options and no auth token, so the defaults apply:
        // 100-second timeout, 1500 max tokens, temperature 0, the configured Endpoint as model and
        // no tools.
        var messages = request.Messages
            .ToArray();

        var response = await GetCompletionResponseAsync(messages, cancellationToken);

        // Only the joined text is carried over: ToolCalls is null and FinishReason is always
        // "stop". TotalTokens is the sum of input and output tokens, with a missing count treated
        // as 0; for example, 12 and null give 12.
        var chatResponse = new ChatCompletionCreateResponse
        {
            Id = Guid.NewGuid().ToString(),
            CreatedAtUnix = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            Model = response.Model ?? "claude-sonnet-4-5-20250929",
            Choices = new List<ChatChoiceResponse>
            {
                new()
                {
                    Index = 0,
                    Message = new ChatMessage("assistant", response.Result ?? string.Empty)
                    {
                        ToolCalls = null
                    },
                    FinishReason = "stop"
                }
            },
            Usage = new UsageResponse
            {
                PromptTokens = response.InputTokens ?? 0,
                CompletionTokens = response.OutputTokens ?? 0,
                TotalTokens = (response.InputTokens ?? 0) +
                              (response.OutputTokens ?? 0)
            }
        };

        return chatResponse;
    }
}
