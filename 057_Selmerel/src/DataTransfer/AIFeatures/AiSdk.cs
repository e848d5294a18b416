/*
 * Wraps one AI provider behind a single entry point. The constructor creates the provider and
 * error-handling services, has the provider service initialize itself from the provider name and
 * Options, and only then builds the chat, streaming, embedding, thread, message, run and run-step
 * services, each sharing those two objects. Most public methods forward to one of those services.
 * The chat-completion-stream path builds the request here from Options, adds model-dependent
 * settings, calls UnifiedSdk and turns errors and bad responses into CPException. Chat, streaming
 * and embedding services read Options through a delegate, while the others keep the instance
 * passed at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using static Selmerel.Localization.Localizable;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.ResponseModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;
using Selmerel.Localization;

namespace Selmerel.DataTransfer.AIFeatures
{
    public class AiSdk
    {
        private readonly AiConfigurationProvider _configProvider = new AiConfigurationProvider();

        /// <summary>
        /// Shared by every sub-service; it provides the resolved ProviderType and the
        /// UnifiedService used for completion calls.
        /// </summary>
        private readonly IAiProviderService _providerService;
        private readonly IAiChatService _chatService;
        private readonly IAiStreamingService _streamingService;
        private readonly IAiEmbeddingService _embeddingService;
        private readonly IAiThreadService _threadService;
        private readonly IAiMessageService _messageService;
        private readonly IAiRunService _runService;
        private readonly IAiRunStepService _runStepService;
        /// <summary>
        /// One error-handling instance shared by every sub-service built in the constructor.
        /// </summary>
        private readonly IAiErrorHandlingService _errorHandlingService;
        private readonly string _apiKey;

        /// <summary>
        /// Copied from the provider service once initialization has run, so it reflects the
        /// provider the service resolved rather than the raw constructor string.
        /// </summary>
        private AiProviderType _providerType;
        /// <summary>
        /// Read through on every access, so it always returns whatever UnifiedService the provider
        /// service currently holds.
        /// </summary>
        public IUnifiedAiService UnifiedSdk => _providerService.UnifiedService;
        /// <summary>
        /// Assigning a new AiSdkOptions reaches the chat, streaming and embedding services and this
        /// class's own request building, but not the thread, message, run or run-step services,
        /// which hold the object that existed at construction.
        /// </summary>
        public AiSdkOptions Options { get; set; }

        /// <summary>
        /// providerType defaults to "OpenAi"; skipDefaultAuth is passed unchanged to provider
        /// initialization.
        /// </summary>
        public AiSdk(string providerType = "OpenAi", bool skipDefaultAuth = false)
        {
            // Must exist before initialization, because the provider service receives this
            // instance.
            Options = new AiSdkOptions();

            _errorHandlingService = new AiErrorHandlingService();
            _providerService = new AiProviderService();

            // Runs before any sub-service is created, so each one receives an already initialized
            // provider service.
            InitializeDIAndReadAppConfig(providerType, skipDefaultAuth);

            // The lambda reads the Options property on each call, so later reassignment of Options
            // is seen.
            _chatService = new AiChatService(_providerService, _errorHandlingService, () => Options);
            _streamingService = new AiStreamingService(_providerService, _errorHandlingService, () => Options);
            _embeddingService = new AiEmbeddingService(_providerService, _errorHandlingService, () => Options);
            // Passes the current Options object itself; later reassignment of the property does
            // not reach this service.
            _threadService = new AiThreadService(_providerService, _errorHandlingService, Options);
            _messageService = new AiMessageService(_providerService, _errorHandlingService, Options);
            _runService = new AiRunService(_providerService, _errorHandlingService, Options);
            _runStepService = new AiRunStepService(_providerService, _errorHandlingService, Options);
        }

        /// <summary>
        /// Only initializes the provider service with Options and then caches its resolved provider
        /// type.
        /// </summary>
        private void InitializeDIAndReadAppConfig(string providerType, bool skipDefaultAuth)
        {
            _providerService.InitializeProvider(providerType, Options, skipDefaultAuth);
            _providerType = _providerService.ProviderType;
        }

        /// <summary>
        /// Returns the chat service's text result for the messages.
        /// </summary>
        public async Task<string> GetResult(OAuthTokenParam _authInfo, IEnumerable<Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage> messages, CancellationToken token)
        {
            return await _chatService.GetResultAsync(_authInfo, messages, token);
        }

        /// <summary>
        /// Returns the chat service's full completion result; useJsonFormat is forwarded as given.
        /// </summary>
        public async Task<LLMCompletionResponse> GetCompletionResult(OAuthTokenParam _authInfo, IEnumerable<Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage> messages, CancellationToken token, bool useJsonFormat = false)
        {
            return await _chatService.GetCompletionResultAsync(_authInfo, messages, token, useJsonFormat);
        }

		private string GetProviderFromModel(string model)
        {
            switch (_providerType)
			{
				case AiProviderType.OpenAi:
					return "OpenAi";
				case AiProviderType.Anthropic:
					return "Anthropic";
				case AiProviderType.LlamaAi:
					return "LlamaAi";
				case AiProviderType.TogetherAi:
					return "TogetherAi";
				default:
					return "OpenAi";
			}			
        }

        /// <summary>
        /// Perplexity is exp of the negative mean token log-probability: log-probs -1 and -3 sum to
        /// -4, N is 2, giving exp(2), about 7.39. With no entries, N is 0 and -0/0 yields NaN.
        /// </summary>
        private double CalculatePerplexityScore(ChatCompletionCreateResponse completionResult)
        {
            var logProbs = completionResult.Choices.First().LogProbs.Content.Select(c => c.LogProb).ToList();
            int N = logProbs.Count;
            double sumLogProb = logProbs.Sum();
            return Math.Exp(-sumLogProb / N);
        }

        private async Task<ChatCompletionCreateResponse> GetChatCompletionResponse(OAuthTokenParam _authInfo, IEnumerable<Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage> messages, CancellationToken token, bool useJsonFormat = false)
        {
            try
            {
                // Starts a timer from Options.Timeout; the linked source below cancels when either
                // the timer or the caller's token fires.
                using var timeoutTokenSource = new CancellationTokenSource(Options.Timeout);
                using var linkedToken = CancellationTokenSource.CreateLinkedTokenSource(timeoutTokenSource.Token, token);

                // The null-conditional covers the whole chain, so a null _authInfo gives null for
                // both values.
                var orgId = _authInfo?.OrganizationId.Value;
                var apiKey = _authInfo?.ApiKeyValue.Value;

                // LogProbs is requested only when evaluation metrics are enabled in Options.
                var completionRequest = new ChatCompletionCreateRequest()
				{
					Messages = messages.ToList(),
					MaxTokens = Options.MaxTokens,
					Model = Options.Model,
					LogProbs = Options.EvaluationMetrics
                };

                completionRequest.SetTokenLimit(Options.MaxTokens, Options.Model);
                // AddConditionalOptions runs after this and assigns Temperature directly for
                // supported models, so for them Options.Temperature is what is finally sent.
                completionRequest.SetTemperature(Options.Temperature, Options.Model);
                completionRequest.SetTopP(Options.TopP, Options.Model);

                AddConditionalOptions(completionRequest);

                var response = await UnifiedSdk.GetChatCompletionAsync(completionRequest, orgId, apiKey, linkedToken.Token, useJsonFormat);

                // An error in the response is reported before the Choices check, using the
                // provider's code and message.
                if (response.Error != null)
                    throw new CPException(string.Format(Localizable.Messages.AICompletionError.Text, response.Error.Code, response.Error.Message));

                if (response.Choices == null)
                    throw new CPException("API returned invalid response.");

                return response;
            }
            catch (TaskCanceledException) when (!token.IsCancellationRequested)
            {
                // Reached only when the caller's token was not cancelled, so the cancellation is
                // attributed to the Options.Timeout timer.
                throw new CPException(Localizable.Messages.RequestTimedOut.Text);
            }
            catch (HttpRequestException e)
            {
                // No internet connection
                if (e.InnerException is Win32Exception w32 && w32.ErrorCode == 11001)
                    throw new CPException(Localizable.Messages.CannotSendRequestConnectToInternet.Text);

                // Other HTTP failures are rethrown unchanged; an exception thrown from a catch
                // block is not handled by the sibling catch clauses below.
                throw;
            }
            catch (TaskCanceledException e)
            {
                // Reached when the caller's own token was cancelled.
                throw new CPException(Localizable.Messages.RequestCancelled.Text, e);
            }
            catch (Exception e)
            {
                // Also catches the CPExceptions thrown above for an error or missing Choices, so
                // those arrive wrapped inside another CPException.
                throw new CPException(e);
            }
        }

        /// <summary>
        /// Nothing in the internal iterator runs until the caller starts enumerating, so request
        /// building and connection errors surface on the first MoveNextAsync, not on this call.
        /// </summary>
        public IAsyncEnumerable<ChatCompletionCreateResponse> GetChatCompletionResponseStream(
            OAuthTokenParam _authInfo,
            IEnumerable<Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage> messages,
            CancellationToken token,
            bool useJsonFormat = false)
        {
            return GetChatCompletionResponseStreamInternal(_authInfo, messages, token, useJsonFormat);
        }

        /// <summary>
        /// EnumeratorCancellation merges a token supplied through WithCancellation on the returned
        /// stream into this token.
        /// </summary>
        private async IAsyncEnumerable<ChatCompletionCreateResponse> GetChatCompletionResponseStreamInternal(
            OAuthTokenParam _authInfo,
            IEnumerable<Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage> messages,
            [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken token,
            bool useJsonFormat = false)
        {
            // The timer starts when enumeration begins and spans the whole stream, so a slow
            // stream can time out partway through.
            using var timeoutTokenSource = new CancellationTokenSource(Options.Timeout);

            using var linkedToken = CancellationTokenSource.CreateLinkedTokenSource(timeoutTokenSource.Token, token);

            // Unlike the non-streaming path, TopP is assigned directly and Temperature is set only
            // by AddConditionalOptions.
            var completionRequest = new ChatCompletionCreateRequest()
			{
				Messages = messages.ToList(),
				MaxTokens = Options.MaxTokens,
				Model = Options.Model,
				TopP = (float)Options.TopP,
				LogProbs = Options.EvaluationMetrics
			};

            completionRequest.SetTokenLimit(Options.MaxTokens, Options.Model);
            AddConditionalOptions(completionRequest);

            IAsyncEnumerable<ChatCompletionCreateResponse> streamedResponse;
            try
            {
                // Only obtaining the stream is guarded, since C# forbids yield return inside a try
                // block that has a catch clause; exceptions raised while the loop below pulls
                // items propagate as thrown.
                streamedResponse = UnifiedSdk.GetChatCompletionStreamAsync(completionRequest, linkedToken.Token);
            }
            catch (TaskCanceledException) when (!token.IsCancellationRequested)
            {
                throw new CPException(Localizable.Messages.RequestTimedOut.Text);
            }
            catch (HttpRequestException e) when (e.InnerException is Win32Exception w32 && w32.ErrorCode == 11001)
            {
                throw new CPException(Localizable.Messages.CannotSendRequestConnectToInternet.Text);
            }
            catch (TaskCanceledException e)
            {
                throw new CPException(Localizable.Messages.RequestCancelled.Text, e);
            }
            catch (Exception e)
            {
                throw new CPException(e);
            }

            // Iterates with the linked token, so either the timer or the caller's token stops the
            // stream.
            await foreach (var partial in streamedResponse.WithCancellation(linkedToken.Token))
            {
                // Each chunk is checked before it is yielded; the first bad chunk ends the stream
                // with a CPException after earlier chunks have already been delivered.
                if (partial == null)
                    throw new CPException("API returned null partial response.");

                if (partial.Error != null)
                    throw new CPException(string.Format(Localizable.Messages.AICompletionError.Text, partial.Error.Code, partial.Error.Message));

                if (partial.Choices == null)
                    throw new CPException("API returned invalid partial response (no choices).");

                yield return partial;
            }
        }

        /// <summary>
        /// Applies settings that depend on the model name; both request builders call it after the
        /// initializer and token limit are set.
        /// </summary>
        private void AddConditionalOptions(ChatCompletionCreateRequest request)
        {
            if (SupportsTemperatureParam(request))
            {
                request.Temperature = (float)Options.Temperature;
            }

			// Only ever sets LogProbs to true; when the flag is false the value from the
			// initializer is left in place.
			if (Options.EvaluationMetrics)
			{
				request.LogProbs = Options.EvaluationMetrics;
			}

			// Response format and tools share the same model check; tools are added only when
			// Options.Tools is not null.
			if (SupportsStructuredFormat(request))
			{
				request.ResponseFormat = Options.AiResponseFormat.ToResponseFormat();
			}
			
            if (SupportsStructuredFormat(request) && Options.Tools != null)
            {
                request.Tools = Options.Tools.ToToolDefinitions();
            }                    
        }

        /// <summary>
        /// Case-sensitive prefix test: "o1-mini" and "o3" give false, "gpt-4o" gives true, and an
        /// empty or null model gives false.
        /// </summary>
        private static bool SupportsTemperatureParam(ChatCompletionCreateRequest request)
        {
            return !string.IsNullOrWhiteSpace(request.Model)
                && !request.Model.StartsWith("o3")
				&& !request.Model.StartsWith("o1");
        }

        private static bool SupportsStructuredFormat(ChatCompletionCreateRequest request)
        {
            // Without a model name no structured format or tools are added.
            if (string.IsNullOrWhiteSpace(request.Model))
			{
				return false;
			}
			// Matching is by prefix, so "gpt-4o-mini" would already match "gpt-4o" and
			// "gpt-5-nano" matches "gpt-5"; "gpt-3.5-turbo" matches none, and the case-sensitive
			// test rejects "GPT-4o".
			List<string> supportedModels = ["gpt-4.1", "gpt-4.1-mini", "gpt-4.5", "o4-mini", "o4-mini-high", "o3", "o1", "gpt-4o-mini", "gpt-4o", "gpt-5", "gpt-5-mini"];

			foreach (var model in supportedModels)
			{
				if (request.Model.StartsWith(model))
				{
					return true;
				}
			}
			return false;
        }

        /// <summary>
        /// Returns the embedding service's vector for the given inputs.
        /// </summary>
        public async Task<double[]> GetEmbeddings(string[] input, CancellationToken token)
        {
            return await _embeddingService.GetEmbeddingsAsync(input, token);
        }

        public async IAsyncEnumerable<string> StreamResult(
            OAuthTokenParam _authInfo,
            IEnumerable<Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage> messages,
            [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken token)
        {
            // Re-yields each text piece as produced; a token given via WithCancellation reaches
            // the service through the EnumeratorCancellation parameter.
            await foreach (var token_part in _streamingService.StreamResultAsync(_authInfo, messages, token))
            {
                yield return token_part;
            }
        }

        public async IAsyncEnumerable<StreamingToken> StreamCompletionResult(
            OAuthTokenParam _authInfo,
            IEnumerable<Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage> messages,
            [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken token,
            bool useJsonFormat = false)
        {
            // Same relay as StreamResult but yields StreamingToken items and forwards
            // useJsonFormat.
            await foreach (var token_part in _streamingService.StreamCompletionResultAsync(_authInfo, messages, token, useJsonFormat))
            {
                yield return token_part;
            }
        }

        private IConfigurationBuilder BuildConfiguration()
        {
            return new ConfigurationBuilder();
        }

        private void AddHttpClientListener(ServiceCollection serviceCollection)
        {
        }

        private void ConfigureProvider(string providerType, ServiceCollection serviceCollection, bool skipDefaultAuth)
        {
            var selectedProvider = AIServiceProviderFactory.Create(providerType);
            selectedProvider.AddService(serviceCollection, skipDefaultAuth);

            var serviceProvider = serviceCollection.BuildServiceProvider();

            // Configure options using the selected provider
            selectedProvider.ConfigureOptions(Options);
        }

        // Thread Management Methods
        public async Task<ThreadResponse> CreateThreadAsync(OAuthTokenParam _authInfo, ThreadCreateRequest request, CancellationToken token = default)
        {
            // The thread, message, run and run-step operations go to services that received the
            // Options object present at construction.
            return await _threadService.CreateThreadAsync(_authInfo, request, token);
        }

        public async Task<ThreadResponse> GetThreadAsync(OAuthTokenParam _authInfo, string threadId, CancellationToken token = default)
        {
            return await _threadService.GetThreadAsync(_authInfo, threadId, token);
        }

        public async Task<ThreadResponse> ModifyThreadAsync(OAuthTokenParam _authInfo, string threadId, ThreadCreateRequest request, CancellationToken token = default)
        {
            return await _threadService.ModifyThreadAsync(_authInfo, threadId, request, token);
        }

        public async Task<DeletionStatusResponse> DeleteThreadAsync(OAuthTokenParam _authInfo, string threadId, CancellationToken token = default)
        {
            return await _threadService.DeleteThreadAsync(_authInfo, threadId, token);
        }

        // Message Management Methods
        public async Task<MessageResponse> CreateThreadMessageAsync(OAuthTokenParam _authInfo, string threadId, Betalgo.Ranul.OpenAI.ObjectModels.RequestModels.ChatMessage request, CancellationToken token = default)
        {
            // Adds a single chat message to the given thread.
            return await _messageService.CreateThreadMessageAsync(_authInfo, threadId, request, token);
        }

        public async Task<MessageResponse> GetThreadMessageAsync(OAuthTokenParam _authInfo, string threadId, string messageId, CancellationToken token = default)
        {
            return await _messageService.GetThreadMessageAsync(_authInfo, threadId, messageId, token);
        }

        public async Task<MessageResponse> ModifyThreadMessageAsync(OAuthTokenParam _authInfo, string threadId, string messageId, ModifyMessageRequest request, CancellationToken token = default)
        {
            return await _messageService.ModifyThreadMessageAsync(_authInfo, threadId, messageId, request, token);
        }

        public async Task<MessageListResponse> ListThreadMessagesAsync(OAuthTokenParam _authInfo, string threadId, MessageListRequest request = null, CancellationToken token = default)
        {
            // A null request is forwarded as is, so the message service decides the listing
            // defaults.
            return await _messageService.ListThreadMessagesAsync(_authInfo, threadId, request, token);
        }

        // Run Management Methods
        public async Task<RunResponse> CreateRunAsync(OAuthTokenParam _authInfo, string threadId, RunCreateRequest request, CancellationToken token = default)
        {
            // Starts a run on the given thread using the supplied request.
            return await _runService.CreateRunAsync(_authInfo, threadId, request, token);
        }

        public async Task<RunResponse> GetRunAsync(OAuthTokenParam _authInfo, string threadId, string runId, CancellationToken token = default)
        {
            return await _runService.GetRunAsync(_authInfo, threadId, runId, token);
        }

        public async Task<RunResponse> ModifyRunAsync(OAuthTokenParam _authInfo, string threadId, string runId, RunModifyRequest request, CancellationToken token = default)
        {
            return await _runService.ModifyRunAsync(_authInfo, threadId, runId, request, token);
        }

        public async Task<RunListResponse> ListRunsAsync(OAuthTokenParam _authInfo, string threadId, PaginationRequest request = null, CancellationToken token = default)
        {
            return await _runService.ListRunsAsync(_authInfo, threadId, request, token);
        }

        public async Task<RunResponse> CancelRunAsync(OAuthTokenParam _authInfo, string threadId, string runId, CancellationToken token = default)
        {
            // Asks the run service to cancel the run and returns its resulting run state.
            return await _runService.CancelRunAsync(_authInfo, threadId, runId, token);
        }

        public async Task<RunResponse> SubmitToolOutputsAsync(OAuthTokenParam _authInfo, string threadId, string runId, SubmitToolOutputsToRunRequest request, CancellationToken token = default)
        {
            // Sends tool outputs for a run identified by thread and run id.
            return await _runService.SubmitToolOutputsAsync(_authInfo, threadId, runId, request, token);
        }

        // Run Step Management Methods
        public async Task<RunStepResponse> GetRunStepAsync(OAuthTokenParam _authInfo, string threadId, string runId, string stepId, CancellationToken token = default)
        {
            // Fetches one step of a run, addressed by thread, run and step id.
            return await _runStepService.GetRunStepAsync(_authInfo, threadId, runId, stepId, token);
        }

        public async Task<RunStepListResponse> ListRunStepsAsync(OAuthTokenParam _authInfo, string threadId, string runId, PaginationRequest request = null, CancellationToken token = default)
        {
            // A null pagination request is passed through unchanged to the run-step service.
            return await _runStepService.ListRunStepsAsync(_authInfo, threadId, runId, request, token);
        }


    }
}
