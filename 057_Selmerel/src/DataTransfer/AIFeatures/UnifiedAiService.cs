/*
 * Routes chat, streaming, embedding, and OpenAI thread, message, run and run-step calls to one of
 * two backends, chosen by which constructor built the instance. The constructor fixes
 * ProviderType, and every method switches on it. The OpenAI branch calls the injected OpenAI
 * client, and the Anthropic branch forwards chat and streaming to the Anthropic service.
 * Operations the provider lacks throw NotSupportedException. Only a non-streaming chat completion
 * can use per-request credentials, which it does by building a short-lived client. SupportsFeature
 * reports capability tables that callers can check before calling a method that would otherwise
 * throw.
 */
using Betalgo.Ranul.OpenAI;
using Betalgo.Ranul.OpenAI.Contracts.Enums;
using Betalgo.Ranul.OpenAI.Interfaces;
using Betalgo.Ranul.OpenAI.ObjectModels;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;

namespace Selmerel.DataTransfer.AIFeatures;

/// <summary>
/// No field or property changes after construction, so one instance keeps answering through the
/// same provider for its whole life.
/// </summary>
public class UnifiedAiService : IUnifiedAiService
{
    /// <summary>
    /// Null on an Anthropic instance. SupportsFeature tests it for null to pick the OpenAI
    /// capability table.
    /// </summary>
    private readonly IOpenAIService _openAiService;
    /// <summary>
    /// Optional. When null, GetChatCompletionAsync ignores any per-request API key and uses the
    /// injected client. Only BaseDomain and ApiVersion are read from it.
    /// </summary>
    private readonly OpenAIOptions _openAiOptions;
    /// <summary>
    /// Null on an OpenAI instance, so its branches are reached only when ProviderType is Anthropic.
    /// </summary>
    private readonly IAnthropicAiService _anthropicService;

    /// <summary>
    /// Set only in the constructors and never changed. Each method's switch reads it to choose a
    /// branch.
    /// </summary>
    public AiProviderType ProviderType { get; }

    /// <summary>
    /// The Anthropic field is left null, and the OpenAI branch of each method is the only one this
    /// instance uses. The options the client was registered with give the endpoint for requests
    /// that bring their own credentials.
    /// </summary>
    public UnifiedAiService(IOpenAIService openAiService, OpenAIOptions openAiOptions = null)
    {
        _openAiService = openAiService;
        _openAiOptions = openAiOptions;
        ProviderType = AiProviderType.OpenAi;
    }

    /// <summary>
    /// Leaves both OpenAI fields null. Chat and streaming calls go to the Anthropic service, while
    /// embedding, thread, message and run calls throw NotSupportedException.
    /// </summary>
    public UnifiedAiService(IAnthropicAiService anthropicService)
    {
        _anthropicService = anthropicService;
        ProviderType = AiProviderType.Anthropic;
    }

    /// <summary>
    /// Returns one complete chat response. The organization, the API key and the JSON flag take
    /// effect only on OpenAI; the Anthropic branch receives just the request and the token.
    /// </summary>
    public async Task<ChatCompletionCreateResponse> GetChatCompletionAsync(
        ChatCompletionCreateRequest request, 
        string organizationId, 
        string apiKey, 
        CancellationToken cancellationToken = default, 
        bool useJsonFormat = false)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                // The null fills the model argument of the library call, so the model comes from
                // the request or the service's default. A request that carries an API key is sent
                // with that key and organization to the registered endpoint; otherwise the client
                // sends the credentials it was configured with.
                if (useJsonFormat)
                    request.ResponseFormat ??= new Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ResponseFormat { Type = Betalgo.Ranul.OpenAI.Contracts.Enums.ResponseFormat.JsonObject };
                // The JSON flag above sets ResponseFormat only when it was null, so a format the
                // caller already set wins. The caller's request object also stays changed after
                // the call. A null or empty key, or missing options, sends the request through the
                // injected client.
                if (string.IsNullOrEmpty(apiKey) || _openAiOptions == null)
                    return await _openAiService.ChatCompletion.CreateCompletion(
                        request, null, cancellationToken);
                // This client lives only for this call. The await sits inside the using block, so
                // the response is fully received before the client is disposed. Returning the task
                // without awaiting it would dispose the client while the request was still
                // running.
                using (var requestService = new Betalgo.Ranul.OpenAI.Managers.OpenAIService(new OpenAIOptions
                       {
                           ApiKey = apiKey,
                           Organization = organizationId,
                           BaseDomain = _openAiOptions.BaseDomain,
                           ApiVersion = _openAiOptions.ApiVersion
                       }))
                {
                    return await requestService.ChatCompletion.CreateCompletion(request, null, cancellationToken);
                }
                
            case AiProviderType.Anthropic:
                return await _anthropicService.GetChatCompletionAsync(request, cancellationToken);
                
            default:
                throw new NotSupportedException($"Provider type {ProviderType} is not supported for chat completions");
        }
    }

    /// <summary>
    /// Yields chunks as the provider produces them and never uses per-request credentials; the
    /// OpenAI branch always streams through the injected client. A token given through
    /// WithCancellation is merged into cancellationToken by the EnumeratorCancellation attribute
    /// and passed to the provider call. For that reason the inner enumerator is taken with the
    /// default token.
    /// </summary>
    public async IAsyncEnumerable<ChatCompletionCreateResponse> GetChatCompletionStreamAsync(
        ChatCompletionCreateRequest request,
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                var openAiStream = _openAiService.ChatCompletion.CreateCompletionAsStream(
                    request, null, true, cancellationToken).GetAsyncEnumerator(default);
                
                // The finally runs when the stream ends, when an exception is thrown, and when the
                // consumer stops early and disposes this iterator. In each of these cases the
                // provider's stream enumerator is released.
                try
                {
                    while (await openAiStream.MoveNextAsync())
                    {
                        yield return openAiStream.Current;
                    }
                }
                finally
                {
                    await openAiStream.DisposeAsync();
                }
                break;
                
            case AiProviderType.Anthropic:
                // Same pattern as the OpenAI branch, with the chunks coming from the Anthropic
                // service.
                var anthropicStream = _anthropicService.GetChatCompletionStreamAsync(
                    request, cancellationToken).GetAsyncEnumerator(default);
                
                try
                {
                    while (await anthropicStream.MoveNextAsync())
                    {
                        yield return anthropicStream.Current;
                    }
                }
                finally
                {
                    await anthropicStream.DisposeAsync();
                }
                break;
                
            default:
                // Because this method is an iterator, nothing runs until enumeration starts. The
                // exception therefore surfaces on the first MoveNextAsync, not when the method is
                // called.
                throw new NotSupportedException($"Provider type {ProviderType} is not supported for streaming completions");
        }
    }

    /// <summary>
    /// organizationId and apiKey are accepted but not read. Embeddings always go through the
    /// injected OpenAI client.
    /// </summary>
    public async Task<EmbeddingCreateResponse> GetEmbeddingsAsync(
        EmbeddingCreateRequest request, 
        string organizationId, 
        string apiKey, 
        CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Embeddings.CreateEmbedding(request, cancellationToken);
                
            case AiProviderType.Anthropic:
                // Inside an async method this throw faults the returned task instead of throwing
                // at the call site, so callers see it when they await. SupportsFeature returns
                // false for Embeddings on this provider, which lets callers check first.
                throw new NotSupportedException("Anthropic does not support embeddings. Use OpenAI or another provider for embedding operations.");
                
            default:
                throw new NotSupportedException($"Provider type {ProviderType} does not support embeddings");
        }
    }

    /// <summary>
    /// The thread, message and run methods below share one shape. The OpenAI branch forwards to the
    /// matching Beta client call. Every other provider, Anthropic included, falls to default and
    /// gets NotSupportedException through the returned task.
    /// </summary>
    public async Task<ThreadResponse> CreateThreadAsync(ThreadCreateRequest request, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.Threads.ThreadCreate(request, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    public async Task<ThreadResponse> GetThreadAsync(string threadId, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.Threads.ThreadRetrieve(threadId, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    public async Task<ThreadResponse> ModifyThreadAsync(string threadId, ThreadCreateRequest request, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                // Only ToolResources and Metadata are copied from the create request. Any other
                // fields set on it are not sent with the modification.
                return await _openAiService.Beta.Threads.ModifyThread(threadId, new ModifyThreadRequest { ToolResources = request.ToolResources, Metadata = request.Metadata }, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    public async Task<DeletionStatusResponse> DeleteThreadAsync(string threadId, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.Threads.ThreadDelete(threadId, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    public async Task<MessageResponse> CreateThreadMessageAsync(string threadId, ChatMessage request, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                // Roles map to two values: Assistant stays Assistant, and every other role is sent
                // as User. Only the message's Content is carried into the new message; other
                // ChatMessage fields are not copied.
                return await _openAiService.Beta.Messages.CreateMessage(threadId, new MessageCreateRequest { Role = request.Role == ChatCompletionRole.Assistant ? AssistantMessageRole.Assistant : AssistantMessageRole.User, Content = new MessageContentOneOfType(request.Content) }, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    public async Task<MessageResponse> GetThreadMessageAsync(string threadId, string messageId, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.Messages.RetrieveMessage(threadId, messageId, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    public async Task<MessageResponse> ModifyThreadMessageAsync(string threadId, string messageId, ModifyMessageRequest request, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.Messages.ModifyMessage(threadId, messageId, request, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    /// <summary>
    /// request may be null and is passed to the library unchanged.
    /// </summary>
    public async Task<MessageListResponse> ListThreadMessagesAsync(string threadId, MessageListRequest request = null, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.Messages.ListMessages(threadId, request, cancellationToken);

            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    public async Task<RunResponse> CreateRunAsync(string threadId, RunCreateRequest request, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                // threadId and request go straight to the library without any checks here, so
                // validation errors come back from the library call.
                return await _openAiService.Beta.Runs.RunCreate(threadId, request, null, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    public async Task<RunResponse> GetRunAsync(string threadId, string runId, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.Runs.RunRetrieve(threadId, runId, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    public async Task<RunResponse> ModifyRunAsync(string threadId, string runId, RunModifyRequest request, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.Runs.RunModify(threadId, runId, request, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    /// <summary>
    /// request may be null and is passed through unchanged, as in ListThreadMessagesAsync.
    /// </summary>
    public async Task<RunListResponse> ListRunsAsync(string threadId, PaginationRequest request = null, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.Runs.ListRuns(threadId, request, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    public async Task<RunResponse> CancelRunAsync(string threadId, string runId, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.Runs.RunCancel(threadId, runId, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    public async Task<RunResponse> SubmitToolOutputsAsync(string threadId, string runId, SubmitToolOutputsToRunRequest request, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.Runs.RunSubmitToolOutputs(threadId, runId, request, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    /// <summary>
    /// Run steps use the library's separate RunSteps client, not the Runs client used by the
    /// methods above.
    /// </summary>
    public async Task<RunStepResponse> GetRunStepAsync(string threadId, string runId, string stepId, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.RunSteps.RunStepRetrieve(threadId, runId, stepId, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    public async Task<RunStepListResponse> ListRunStepsAsync(string threadId, string runId, PaginationRequest request = null, CancellationToken cancellationToken = default)
    {
        switch (ProviderType)
        {
            case AiProviderType.OpenAi:
                return await _openAiService.Beta.RunSteps.RunStepsList(threadId, runId, request, cancellationToken);
                
            default:
                throw new NotSupportedException($"Thread operations are not supported by provider {ProviderType}");
        }
    }

    /// <summary>
    /// Picks a table by which service field is non-null, not by ProviderType. Each constructor sets
    /// only one of the two fields, so the choice matches the provider. OpenAI is checked first.
    /// Features missing from a table fall to the discard arm and return false. Example: an
    /// Anthropic instance asked for AiFeature.Threads gets false, matching the
    /// NotSupportedException its thread methods throw.
    /// </summary>
    public bool SupportsFeature(AiFeature feature)
    {
        if (_openAiService != null)
        {
            return feature switch
            {
                AiFeature.ChatCompletion => true,
                AiFeature.Streaming => true,
                AiFeature.Embeddings => true,
                AiFeature.FunctionCalling => true,
                AiFeature.JsonMode => true,
                AiFeature.LogProbabilities => true,
                AiFeature.Temperature => true,
                AiFeature.TopP => true,
                AiFeature.MaxTokens => true,
                AiFeature.Stop => true,
                AiFeature.PresencePenalty => true,
                AiFeature.FrequencyPenalty => true,
                AiFeature.Threads => true,
                AiFeature.Assistants => true,
                _ => false
            };
        }

        // Reached only when the OpenAI field is null.
        if (_anthropicService != null)
        {
            return feature switch
            {
                AiFeature.ChatCompletion => true,
                AiFeature.Streaming => true,
                AiFeature.Embeddings => false, // Anthropic doesn't support embeddings
                AiFeature.FunctionCalling => true,
                AiFeature.JsonMode => true,
                AiFeature.LogProbabilities => false,
                AiFeature.Temperature => true,
                AiFeature.TopP => true,
                AiFeature.MaxTokens => true,
                AiFeature.Stop => true,
                AiFeature.PresencePenalty => false, // Not supported by Anthropic
                AiFeature.FrequencyPenalty => false, // Not supported by Anthropic
                AiFeature.Threads => false, // OpenAI threads feature
                AiFeature.Assistants => false, // OpenAI assistants API
                _ => false
            };
        }

        // Reached when neither service was supplied, for example when the OpenAI constructor got a
        // null client. Every feature then reports false.
        return false;
    }
}
