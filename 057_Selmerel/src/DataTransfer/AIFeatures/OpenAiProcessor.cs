/*
 * Adapts an AiSdk to the AiProcessor contract: most calls wrap their input as chat messages,
 * attach the stored authentication info, pass a cancellation token that defaults to none, and
 * return whatever the SDK returns. Three pieces of state are shared by all methods. The Sdk's
 * Options can be overwritten by any call that passes options, and the change persists for later
 * calls. The optional PromptManager supplies prompt templates and a result cache. The auth info is
 * fixed at construction. The tuple GetResult checks the cache before calling the API and stores
 * fresh results; the generic GetResult builds its prompt from a template and deserializes the JSON
 * reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Newtonsoft.Json;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;

namespace Selmerel.DataTransfer.AIFeatures;

public class OpenAiProcessor : AiProcessor
{
    /// <summary>
    /// May be null; every use goes through the null-conditional operator, so without a manager
    /// caching is skipped and template lookups yield null.
    /// </summary>
    protected AiPromptManager PromptManager;
    /// <summary>
    /// Only the connection-based constructor sets this; with the other constructor it stays null
    /// and null is what the SDK receives.
    /// </summary>
    private readonly OAuthTokenParam _authInfo;


    protected string ErrorHandlingPromptName => "ErrorHandling";
    /// <summary>
    /// Name of the template the generic GetResult fills in; subclasses override it to select their
    /// own template.
    /// </summary>
    protected virtual string PromptName { get; } = "Default";
    /// <summary>
    /// Only the initializer sets this, so both error-handling branches in the generic GetResult run
    /// for this class.
    /// </summary>
    private bool IsErrorHandlingEnabled { get; } = true;

    public OpenAiProcessor(
        AiPromptManager promptManager = null,
        AiSdk sdk = null,
        AiSdkOptions options = null,
        string providerType = "OpenAi")
    {
        PromptManager = promptManager;

        // A supplied sdk wins; otherwise one is created, and an explicitly passed null provider
        // still falls back to "OpenAi", since the parameter default covers only an omitted
        // argument.
        Sdk = sdk ?? new AiSdk(providerType ?? "OpenAi", false);

        if (options != null)
        {
            Sdk.Options = options;
        }
    }

    public OpenAiProcessor(
        string sharedConnectionName,
        RestApiConnectInfo connectInfoInput,
        IFlowRuntimeContext context,
        AiPromptManager promptManager = null,
        AiSdk sdk = null,
        AiSdkOptions options = null,
        string providerType = "OpenAi")
    {
        PromptManager = promptManager;

        // With no runtime context the given connect info is used as is; with a context the named
        // shared connection is resolved and connectInfoInput is ignored.
        var cloudAction = context == null ? connectInfoInput : CloudActionExtractor.GetCloudAction(context, sharedConnectionName);

        Sdk = sdk ?? new AiSdk(providerType ?? "OpenAi", true);

        if (options != null)
        {
            // Writes into the caller's options object: a timeout of -1 becomes infinite, and a
            // missing cloud action or timeout gives 5000 ms; e.g. 30000 becomes 30 seconds.
            // Without options the SDK keeps its existing timeout.
            options.Timeout = cloudAction?.Timeout == -1
                ? Timeout.InfiniteTimeSpan
                : TimeSpan.FromMilliseconds(cloudAction?.Timeout ?? 5000);

            Sdk.Options = options;
        }

        _authInfo = cloudAction?.AuthenticationInfo;
    }

    protected AiSdk Sdk { get; }

    public async Task<string> GetResult(
        (string prompt, string cleanPrompt) parameterizedPrompt,
        AiRequestOptions options = null)
    {
        // A fresh AiRequestOptions is used per call when none is given, so its UseCache, cache
        // type and token settings apply.
        options ??= GetDefaultAiRequestOptions();

        if (!GetCachedResults(parameterizedPrompt, options, out var result))
        {
            // The API receives the full prompt, while the cache lookup is keyed on cleanPrompt.
            result = await GetResultFromAPI(parameterizedPrompt.prompt, options.Token);

            // If the token was cancelled by the time the call returns, the result is neither
            // cached nor returned; the caller gets an empty string.
            if (options.Token.IsCancellationRequested)
            {
                return string.Empty;
            }

            // The whole prompt pair is handed to the store; without a PromptManager nothing is
            // stored.
            PromptManager?.SetResultToCache(parameterizedPrompt, result, options.AiPromptCacheType);
        }

        return result;
    }

    private bool GetCachedResults(
        (string prompt, string cleanPrompt) parameterizedPrompt,
        AiRequestOptions options,
        out string result)
    {
        result = null;
        // Caching is opt-in; when UseCache is false the out value stays null and the API is always
        // called.
        if (options.UseCache)
        {
            // Lookup uses cleanPrompt and the cache type; a null manager yields false, i.e. a
            // miss.
            return PromptManager?.TryGetCachedResult(parameterizedPrompt.cleanPrompt, options.AiPromptCacheType, out result) ?? false;
        }

        return false;
    }

    private AiRequestOptions GetDefaultAiRequestOptions()
    {
        return new AiRequestOptions();
    }


    /// <summary>
    /// Any options passed replace Sdk.Options for this and all later calls on the instance.
    /// </summary>
    public override async Task<string> GetResultFromAPI(string prompt, CancellationToken? token, AiSdkOptions options = null)
    {
        if (options != null)
        {
            Sdk.Options = options;
        }

        var chatMessage = ChatMessage.FromUser(prompt);
        // The prompt goes out as a single user message with no other conversation context.
        var result = await Sdk.GetResult(_authInfo, [chatMessage], token ?? CancellationToken.None);

        return result;
    }

    /// <summary>
    /// Gets the AI completion result for the prompt.
    /// </summary>
    /// <param name="prompt">The prompt to get completed.</param>
    /// <param name="token">The cancellation token.</param>
    /// <param name="options">The AI SDK options.</param>
    /// <param name="useJsonFormat">Whether to notify the API to respond with JSON, defaults to <see langword="false"/>.</param>
    /// <returns>The completion response object.</returns>
    public override async Task<LLMCompletionResponse> GetCompletionResult(
        string prompt,
        CancellationToken? token,
        AiSdkOptions options = null,
        bool useJsonFormat = false)
    {
        // Wraps the prompt as one user message and delegates to the array overload, so options and
        // the JSON flag are handled there.
        return await this.GetCompletionResult([ChatMessage.FromUser(prompt)], token, options, useJsonFormat);
    }

    /// <summary>
    /// Gets the AI completion result for the given conversation.
    /// </summary>
    /// <param name="chatMessages">The conversation to generate a completion for.</param>
    /// <param name="token">Cancellation token for the operation.</param>
    /// <param name="options">Configuration options for the AI SDK.</param>
    /// <param name="useJsonFormat">If <c>true</c>, hints the API to return responses in JSON format. Defaults to <c>false</c>.</param>
    /// <returns>The completion result wrapped in a <see cref="LLMCompletionResponse"/> instance.</returns>
    public override async Task<LLMCompletionResponse> GetCompletionResult(
        ChatMessage[] chatMessages,
        CancellationToken? token,
        AiSdkOptions options = null,
        bool useJsonFormat = false)
    {
        if (options != null)
        {
            Sdk.Options = options;
        }

        // Uses the current Sdk.Options, which may have just been replaced above.
        return await this.Sdk.GetCompletionResult(this._authInfo, chatMessages, token ?? CancellationToken.None, useJsonFormat);
    }

    public async Task<double[]> GetEmbeddingsFromAPI(string[] input, CancellationToken token)
    {
        // Unlike the other calls, neither the auth info nor any per-call options are passed here.
        return await Sdk.GetEmbeddings(input, token);
    }

    public async Task<T> GetResult<T>(CancellationToken token = default, params string[] parameters)
    {
        // Fills the template named by PromptName with the parameters; null when there is no
        // PromptManager.
        var rawPrompt = PromptManager?.Get(PromptName, parameters).parameterizedPrompt;

        // The error-handling template is appended after the main prompt.
        if (this.IsErrorHandlingEnabled) rawPrompt += this.AttachErrorHandling();

        // With no PromptManager the prompt becomes null plus the "\r\n\r\n" separator, which is
        // whitespace only, so this throws instead of calling the API.
        if (string.IsNullOrWhiteSpace(rawPrompt)) throw new CPException("Prompt cannot be empty.");

        var chatMessage = ChatMessage.FromUser(rawPrompt);

        var result = await Sdk.GetResult(_authInfo,[chatMessage], token);

        try
        {
            // An error reply is recognised by substring only: both "errorMsg" and "errorType" must
            // appear. It is then parsed as AiError and raised as a GptException carrying its
            // message and type.
            if (IsErrorHandlingEnabled && result.Contains("errorMsg") && result.Contains("errorType"))
            {
                var aiError = JsonConvert.DeserializeObject<AiError>(result);
                throw new GptException(aiError?.ErrorMsg, aiError?.ErrorType);
            }

            // A reply that is not valid JSON for T raises a JsonException, which the catch turns
            // into a localized CPException carrying the parser's message.
            return JsonConvert.DeserializeObject<T>(result);
        }
        catch (JsonException e)
        {
            throw new CPException(string.Format(
                Localization.Localizable.Messages.PromptResultIsNotValidErrorP0.Text,
                e.Message));
        }
    }

    private string AttachErrorHandling()
    {
        // Two CRLFs separate the appended text from the main prompt; with no manager only the
        // separator is returned.
        return $"\r\n\r\n{PromptManager?.Get(ErrorHandlingPromptName).parameterizedPrompt}";
    }

    /// <summary>
    /// Parses one "source,target" pair per line. Lines that do not split into exactly two parts are
    /// dropped: "a , b" gives Source "a" and Target "b", while "a,b,c" or a line with no comma is
    /// skipped. Trim also removes the "\r" left by CRLF line endings, since only "\n" is split on.
    /// </summary>
    protected static Mapper[] BuildMapFromResult(string result)
    {
        var response = result.Split("\n");
        var mappings = new List<Mapper>();

        foreach (var resp in response)
        {
            var mp = resp.Split(",");

            if (mp.Count() == 2)
                mappings.Add(new Mapper
                {
                    Source = mp[0].Trim(),
                    Target = mp[1].Trim()
                });
        }

        return mappings.ToArray();
    }

    /// <summary>
    /// Streams the result from the API, yielding the tokens as they are received.
    /// </summary>
    /// <param name="prompt">The prompt to send to the API.</param>
    /// <param name="token">The cancellation token.</param>
    /// <param name="options">The AI SDK options.</param>
    /// <returns>An asynchronous enumerable stream of tokens.</returns>
    public override IAsyncEnumerable<string> StreamResultFromAPI(
        string prompt,
        CancellationToken? token = default, AiSdkOptions options = null)
    {
        // Not an async iterator itself, so it only resolves the token and returns the lazy stream;
        // nothing, including the options assignment, runs until enumeration starts.
        return StreamResultCore(prompt, token ?? CancellationToken.None, options);
    }

    private async IAsyncEnumerable<string> StreamResultCore(
        string prompt,
        [EnumeratorCancellation] CancellationToken token, AiSdkOptions options)
    {
        // Runs on the first MoveNextAsync, so the options swap happens when enumeration begins,
        // not when the stream is requested.
        if (options != null) Sdk.Options = options;

        var chatMessage = ChatMessage.FromUser(prompt);

        // The enumerator is driven by hand and disposed in finally, so the SDK stream is released
        // even when the consumer stops early or an exception escapes.
        var responseEnumerator = Sdk.StreamResult(this._authInfo, [chatMessage], token).GetAsyncEnumerator();
        try
        {
            while (await responseEnumerator.MoveNextAsync())
            {
                yield return responseEnumerator.Current;
            }
        }
        finally
        {
            await responseEnumerator.DisposeAsync();
        }
    }

    public override IAsyncEnumerable<StreamingToken> StreamCompletionResult(
        string prompt,
        CancellationToken? token = default,
        AiSdkOptions options = null,
        bool useJsonFormat = false)
    {
        return StreamCompletionCore(prompt, token ?? CancellationToken.None, options, useJsonFormat);
    }

    private async IAsyncEnumerable<StreamingToken> StreamCompletionCore(
        string prompt,
        [EnumeratorCancellation] CancellationToken ct, AiSdkOptions options, bool useJsonFormat)
    {
        // As with text streaming, options are applied only once enumeration starts.
        if (options != null) Sdk.Options = options;

        var chatMessage = ChatMessage.FromUser(prompt);

        // The JSON flag is forwarded to the SDK; the structured StreamingToken values are passed
        // through unchanged.
        var responseEnumerator = this.Sdk.StreamCompletionResult(this._authInfo, [chatMessage], ct, useJsonFormat).GetAsyncEnumerator();
        try
        {
            while (await responseEnumerator.MoveNextAsync())
            {
                yield return responseEnumerator.Current;
            }
        }
        finally
        {
            await responseEnumerator.DisposeAsync();
        }
    }

    #region AI Assistant APIs
    #region Create

    /// <summary>
    /// The assistant methods below are pure pass-throughs: each forwards its ids and request with
    /// the stored auth info and a token defaulting to none, and returns the SDK's possibly null
    /// response as is.
    /// </summary>
    public override async Task<ThreadResponse?> CreateThreadAsync(
        ThreadCreateRequest request,
        CancellationToken? token = default)
    {
        return await this.Sdk.CreateThreadAsync(this._authInfo, request, token ?? CancellationToken.None);
    }

    public override async Task<MessageResponse?> CreateThreadMessageAsync(
        string threadId,
        ChatMessage request,
        CancellationToken? token = default)
    {
        return await this.Sdk.CreateThreadMessageAsync(this._authInfo, threadId, request, token ?? CancellationToken.None);
    }


    public override async Task<RunResponse?> CreateRunAsync(
        string threadId,
        RunCreateRequest request,
        CancellationToken? token = default)
    {
        // Runs are created against an existing thread id, so the thread must exist first, e.g.
        // from CreateThreadAsync.
        return await this.Sdk.CreateRunAsync(this._authInfo, threadId, request, token ?? CancellationToken.None);

    }

    #endregion

    #region Get

    public override async Task<ThreadResponse?> GetThreadAsync(string threadId, CancellationToken? token = default)
    {
        return await this.Sdk.GetThreadAsync(this._authInfo, threadId, token ?? CancellationToken.None);
    }

    public override async Task<MessageResponse?> GetThreadMessageAsync(
        string threadId,
        string messageId,
        CancellationToken? token = default)
    {
        return await this.Sdk.GetThreadMessageAsync(this._authInfo, threadId, messageId, token ?? CancellationToken.None);
    }

    public override async Task<RunResponse?> GetRunAsync(string threadId, string runId, CancellationToken? token = default)
    {
        return await this.Sdk.GetRunAsync(this._authInfo, threadId, runId, token ?? CancellationToken.None);
    }

    public override async Task<RunStepResponse?> GetRunStepAsync(
        string threadId,
        string runId,
        string stepId,
        CancellationToken? token = default)
    {
        return await this.Sdk.GetRunStepAsync(this._authInfo, threadId, runId, stepId, token ?? CancellationToken.None);
    }

    #endregion

    #region Modify

    /// <summary>
    /// Reuses ThreadCreateRequest as the payload for modifying an existing thread.
    /// </summary>
    public override async Task<ThreadResponse?> ModifyThreadAsync(
        string threadId,
        ThreadCreateRequest request,
        CancellationToken? token = default)
    {
        return await this.Sdk.ModifyThreadAsync(this._authInfo, threadId, request, token ?? CancellationToken.None);
    }

    public override async Task<MessageResponse?> ModifyThreadMessageAsync(
        string threadId,
        string messageId,
        ModifyMessageRequest request,
        CancellationToken? token = default)
    {
        return await this.Sdk.ModifyThreadMessageAsync(this._authInfo, threadId, messageId, request, token ?? CancellationToken.None);
    }

    public override async Task<RunResponse?> ModifyRunAsync(
        string threadId,
        string runId,
        RunModifyRequest request,
        CancellationToken? token = default)
    {
        return await this.Sdk.ModifyRunAsync(this._authInfo, threadId, runId, request, token ?? CancellationToken.None);
    }

    /// <summary>
    /// Tool outputs are submitted to a specific run on a thread, identified by both ids.
    /// </summary>
    public override async Task<RunResponse?> SubmitToolOutputsAsync(
        string threadId,
        string runId,
        SubmitToolOutputsToRunRequest request,
        CancellationToken? token = default)
    {
        return await this.Sdk.SubmitToolOutputsAsync(this._authInfo, threadId, runId, request, token ?? CancellationToken.None);
    }

    #endregion

    #region Delete

    public override async Task<DeletionStatusResponse?> DeleteThreadAsync(string threadId, CancellationToken? token = default)
    {
        return await this.Sdk.DeleteThreadAsync(this._authInfo, threadId, token ?? CancellationToken.None);
    }

    #endregion

    #region List

    public override async Task<MessageListResponse?> ListThreadMessagesAsync(
        string threadId,
        MessageListRequest request = null,
        CancellationToken? token = default)
    {
        // A null request is passed on to the SDK as is.
        return await this.Sdk.ListThreadMessagesAsync(this._authInfo, threadId, request, token ?? CancellationToken.None);
    }

    public override async Task<RunListResponse?> ListRunsAsync(
        string threadId,
        PaginationRequest request = null,
        CancellationToken? token = default)
    {
        return await this.Sdk.ListRunsAsync(this._authInfo, threadId, request, token ?? CancellationToken.None);
    }

    /// <summary>
    /// Cancellation goes through the SDK like the other calls and returns the SDK's run response.
    /// </summary>
    public override async Task<RunResponse?> CancelRunAsync(string threadId, string runId, CancellationToken? token = default)
    {
        return await this.Sdk.CancelRunAsync(this._authInfo, threadId, runId, token ?? CancellationToken.None);
    }

    public override async Task<RunStepListResponse?> ListRunStepsAsync(
        string threadId,
        string runId,
        PaginationRequest request = null,
        CancellationToken? token = default)
    {
        // A null pagination request is passed on to the SDK unchanged, as in ListRunsAsync.
        return await this.Sdk.ListRunStepsAsync(this._authInfo, threadId, runId, request, token ?? CancellationToken.None);
    }

    #endregion
    #endregion
}
