using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing.Core
{
    /// <summary>
    /// Intelligent context summarization service that uses the lightweight model to compress context
    /// </summary>
    public class ContextSummarizer : IContextSummarizer, IDisposable
    {
        /// <summary>
        /// Owned by this instance; every call to SummarizeAsync and the working-memory build share
        /// it.
        /// </summary>
        private readonly IServerComponentHost _host;
        private readonly IMemoryService _memoryService;
        private readonly LlmClientRegistry _llmClient;
        private readonly SlidingWindowCache<string, ContextComponent> _componentCache;
        private bool _disposed;


        /// <summary>
        /// Builds its own memory service, LLM client registry and component cache, so each instance
        /// holds separate cached components.
        /// </summary>
        public ContextSummarizer(IServerComponentHost host)
        {
            _host = host ?? throw new ArgumentNullException(nameof(host));
            _memoryService = new MemoryService(host);

            // Initialize LLM client registry
            var cts = new CancellationTokenSource();
            // The registry gets a token source that nothing else here holds, so this class never
            // cancels it.
            _llmClient = new LlmClientRegistry(cts);

            // Initialize component cache with 15 minute window and 3 minute cleanup
            _componentCache = new SlidingWindowCache<string, ContextComponent>(
                TimeSpan.FromMinutes(15),
                TimeSpan.FromMinutes(3));
        }

        /// <summary>
        /// Generates intelligent context summary using lightweight model
        /// </summary>
        /// <param name="request">Summarization request with context sources and preferences</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Compressed context summary optimized for child agents</returns>
        public async Task<ContextSummary> SummarizeAsync(SummarizationRequest request, CancellationToken cancellationToken = default)
        {
            // Any failure is traced as a ContextSharingError and then rethrown, so callers still
            // see the original exception.
            try
            {

                // Step 1: Extract context components from various sources
                var components = await ExtractContextComponentsAsync(request, cancellationToken);

                // Step 2: Generate individual summaries using LLM for chat history only
                var summaries = new Dictionary<ContextComponentType, string>();

                // Summaries are keyed by component type, so a later component of the same type
                // replaces an earlier one.
                foreach (var component in components)
                {
                    // Only chat history costs an LLM call; working memory passes through
                    // unchanged.
                    if (component.Type == ContextComponentType.ChatHistory)
                    {
                        // Use LLM summarization only for chat history
                        var prompt = BuildChatSummarizationPrompt(component.Content, request.AdditionalGuidelines, request.TargetTokenCount);
                        var summary = await _llmClient.SummarizationClient.GetCompletionAsync(prompt);
                        summaries[component.Type] = summary;
                    }
                    else
                    {
                        // For working memory and other components, use content as-is
                        summaries[component.Type] = component.Content;
                    }
                }

                // Ensure at least one summary exists - if no components were processed, create empty summary
                if (!summaries.Any())
                {
                    // With no components, the result still carries an empty ParentContext and a
                    // token count of 0.
                    summaries[ContextComponentType.ChatHistory] = "";
                }

                // Step 3: Create final context summary
                return CreateContextSummary(summaries, request);
            }
            catch (Exception ex)
            {
                _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ContextSharingError)
                {
                    Message = "Error in ContextSummarizer.SummarizeAsync",
                    Severity = TraceSeverity.Error,
                    ErrorInfo = new ErrorInfo(ex)
                });
                throw;
            }
        }

        /// <summary>
        /// Estimates token count for text content
        /// </summary>
        /// <param name="text">Text to estimate tokens for</param>
        /// <returns>Estimated token count</returns>
        public int EstimateTokenCount(string text)
        {
            // Simple token estimation: approximately 4 characters per token for English text
            // This is a rough approximation - actual tokenization varies by model
            if (string.IsNullOrEmpty(text))
                return 0;

            // Rounds up, so any non-empty text counts as at least one token; 10 characters gives
            // ceil(2.5) = 3.
            return (int)Math.Ceiling(text.Length / 4.0);
        }

        /// <summary>
        /// Extracts context components from the request
        /// </summary>
        private async Task<List<ContextComponent>> ExtractContextComponentsAsync(SummarizationRequest request, CancellationToken cancellationToken)
        {
            // Chat messages and working memory never both appear: working memory is read only when
            // IncludeChatMessages is false.
            var components = new List<ContextComponent>();

            // PRIORITY: Chat messages take priority over working memory as fallback
            if (request.IncludeChatMessages)
            {
                // Extract Chat messages for summarization
                var chatComponents = await ExtractChatComponentsAsync(request, cancellationToken);
                components.AddRange(chatComponents);
            }
            else if (request.IncludeWorkingMemory)
            {
                // Working memory as fallback when no chat messages are included
                if (request.SessionId.HasValue)
                {
                    // The key leaves out the session id, so sessions with the same agent and
                    // context window share one cached entry for up to 15 minutes.
                    var cacheKey = $"working_memory_{request.AgentId}_{request.ContextWindow}";

                    if (!_componentCache.TryGet(cacheKey, out ContextComponent workingMemoryComponent))
                    {
                        _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ContextSharingError)
                        {
                            Message = $"Working memory empty for session {request.SessionId}, forcing build for context sharing",
                            Severity = TraceSeverity.Info,
                            ActionName = "ExtractContextComponents"
                        });

                        var tracker = WorkingMemoryTracker.GetInstance(_host, _memoryService);
                        // On a cache miss the working memory is built before it is read, so the
                        // read below sees fresh content.
                        await tracker.ForceWorkingMemoryBuildAsync(request.AgentId, request.ContextWindow, request.AgentId, request.UserId);
                        var freshContent = await _memoryService.GetWorkingMemoryContextAsync(request.AgentId, request.ContextWindow);

                        // Empty content is not cached, so the next request tries the build again.
                        if (!string.IsNullOrEmpty(freshContent))
                        {
                            workingMemoryComponent = new ContextComponent
                            {
                                Type = ContextComponentType.WorkingMemory,
                                Content = freshContent,
                                Priority = ComponentPriority.High,
                                TokenCount = EstimateTokenCount(freshContent),
                                Timestamp = DateTime.UtcNow
                            };
                            _componentCache.Set(cacheKey, workingMemoryComponent);
                        }
                    }

                    if (workingMemoryComponent != null)
                    {
                        components.Add(workingMemoryComponent);
                    }
                }
            }

            return components;
        }

        /// <summary>
        /// Extracts Chat messages from the provided chat history
        /// </summary>
        private async Task<List<ContextComponent>> ExtractChatComponentsAsync(SummarizationRequest request, CancellationToken cancellationToken)
        {
            var components = new List<ContextComponent>();

            // A null or empty message list gives no components, so the count check inside never
            // fires.
            if (request.IncludeChatMessages && request.ChatMessages != null && request.ChatMessages.Any())
            {
                // Check message count before processing cached item
                if (!request.ChatMessages.Any())
                {
                    _host.JobTraceWriter.Write(new TraceItem(TraceEvent.ContextSharingError)
                    {
                        Message = $"No Chat Messages to create context Summary",
                        Severity = TraceSeverity.Warning
                    });
                    return components;
                }

                // Check cache for chat summary component

                // Each line is "Role: Content", joined with newlines, in list order.
                var chatContent = string.Join("\n",
                    request.ChatMessages.Select(m => $"{m.Role}: {m.Content}"));

                var cacheKey = $"chat_messages_{request.AgentId}_{request.ChatMessages.Count}_{chatContent}";

                // The key holds agent id, message count and the transcript itself, so only an
                // identical conversation for one agent reuses a cached transcript.
                if (!_componentCache.TryGet(cacheKey, out ContextComponent chatComponent))
                {
                    chatComponent = new ContextComponent
                    {
                        Type = ContextComponentType.ChatHistory,
                        Content = chatContent,
                        Priority = ComponentPriority.High,
                        TokenCount = EstimateTokenCount(chatContent),
                        Timestamp = DateTime.UtcNow,
                        Metadata = new Dictionary<string, string>
                        {
                            ["MessageCount"] = request.ChatMessages.Count.ToString(),
                            ["HasAdditionalGuidelines"] = (!string.IsNullOrEmpty(request.AdditionalGuidelines)).ToString()
                        }
                    };

                    _componentCache.Set(cacheKey, chatComponent);
                }

                components.Add(chatComponent);
            }

            return components;
        }

        /// <summary>
        /// Builds a focused prompt for chat transcript summarization
        /// </summary>
        private string BuildChatSummarizationPrompt(string chatTranscript, string additionalGuidelines, int? targetTokens)
        {
            // The word target is targetTokens * 4, so 100 target tokens asks for 400 words; a null
            // target leaves the number blank.
            var prompt = $@"You are tasked with creating a concise context summary for a child agent.
Focus on extracting:
- Key user goals and intentions
- Important facts and decisions made
- Relevant constraints or requirements
- Context that would be useful for a child agent to complete its task.

Summarize in {targetTokens * 4}  words
";

            if (!string.IsNullOrWhiteSpace(additionalGuidelines))
            {
                prompt += $@"ADDITIONAL CONTEXT REQUIREMENTS:
{additionalGuidelines}

";
            }

            prompt += $@"CHAT TRANSCRIPT:
{chatTranscript}

CONTEXT SUMMARY:";

            return prompt;
        }

        /// <summary>
        /// Creates the final context summary from individual component summaries
        /// </summary>
        private ContextSummary CreateContextSummary(Dictionary<ContextComponentType, string> summaries, SummarizationRequest request)
        {
            var contextSummary = new ContextSummary
            {
                Id = Guid.NewGuid(),
                UserId = request.UserId,
                AgentId = request.AgentId,
                CreatedAt = DateTime.UtcNow
            };

            // Assign individual component summaries
            summaries.TryGetValue(ContextComponentType.WorkingMemory, out string workingMemorySummary);
            summaries.TryGetValue(ContextComponentType.Memory, out string memoriesSummary);
            // Chat history goes into ParentContext; any type not found stays null on the summary.
            summaries.TryGetValue(ContextComponentType.ChatHistory, out string chatSummary);

            contextSummary.WorkingMemorySummary = workingMemorySummary;
            contextSummary.MemoriesSummary = memoriesSummary;
            contextSummary.ParentContext = chatSummary;

            // Calculate total token count across all summaries
            var totalSummaryText = string.Join(" ", summaries.Values.Where(s => !string.IsNullOrEmpty(s)));
            contextSummary.SummaryTokenCount = EstimateTokenCount(totalSummaryText);

            return contextSummary;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _componentCache?.Dispose();
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
