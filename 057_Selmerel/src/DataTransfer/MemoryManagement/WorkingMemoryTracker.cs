/*
 * Keeps a per-session working memory of entities and facts for chat sessions, and persists it as a
 * single "episodic" memory record per session. Each session's WorkingContext lives in a shared
 * expiring cache; on a cache miss, the public entry points rebuild it from the newest stored
 * episodic record. Extraction fetches recent messages from the chat service and runs a chain of
 * language-model prompts: extract entities, filter them, merge duplicates, extract facts, add
 * dates to facts, resolve them against known facts and drop facts they invalidate. All results are
 * written back into the same in-memory lists before UpsertInDatabase stores or updates the record.
 * Background extraction runs for a session one at a time, gated by a per-session semaphore.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server.Chat;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http;

namespace Selmerel.DataTransfer.MemoryManagement
{
    /// <summary>
    /// Single shared tracker. The cache, host, memory service and chat service stay null until
    /// GetInstance has filled them in, so GetInstance must be the first member that touches the
    /// instance.
    /// </summary>
    public  class WorkingMemoryTracker : IWorkingMemoryTracker, IDisposable
    {
        /// <summary>
        /// The Lazy wrapper creates the instance on first access to Value. Both Instance and
        /// GetInstance read it.
        /// </summary>
        private static readonly Lazy<WorkingMemoryTracker> _instance = new(() => new WorkingMemoryTracker());
        /// <summary>
        /// Maps session id to live context. It is built in GetInstance with a two-minute expiration
        /// and a one-minute cleanup. Contexts that drop out are reloaded from the stored episodic
        /// record on the next AddChat, GetWorkingContext or ForceWorkingMemoryBuild call.
        /// </summary>
        private SlidingWindowCache<Guid, WorkingContext> _sessionContexts = null!;
        private IServerComponentHost _host = null!;
        private IMemoryService _memoryService = null!;
        private IChatService _chatService = null!;
        /// <summary>
        /// One semaphore per session, created on first use and never removed. A session's
        /// extraction and upsert tasks therefore run one after another instead of interleaving
        /// edits to the same lists.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, SemaphoreSlim> _sessionLocks = new();
        private bool _disposed = false;

        /// <summary>
        /// Returns the instance without setting its dependencies. If this is read before
        /// GetInstance, GetInstance later sees IsValueCreated as true and never assigns them.
        /// </summary>
        public static WorkingMemoryTracker Instance  => _instance.Value;

        private WorkingMemoryTracker()
        {
            // Constructor is private to prevent direct instantiation
        }

        /// <summary>
        /// Only the first call has effect, because it creates the instance and stores the host and
        /// memory service. Every later call returns that instance and ignores its arguments.
        /// </summary>
        public static WorkingMemoryTracker GetInstance(IServerComponentHost host, IMemoryService memoryService)
        {
            // Checking if the instance is already created
            if (_instance.IsValueCreated)
            {
                return _instance.Value;
            }
            // Reading Value here is the step that creates the instance, so the field assignments
            // below run exactly once.
            _instance.Value._host = host;
            _instance.Value._memoryService = memoryService;
            _instance.Value._chatService = new ChatService(host);
            _instance.Value._sessionContexts = new SlidingWindowCache<Guid, WorkingContext>(
                expirationTime: TimeSpan.FromMinutes(2),
                cleanupInterval: TimeSpan.FromMinutes(1)
            );
            return _instance.Value;
        }

        /// <summary>
        /// Records one more chat message for a session and, every ContextWindow-th message, starts
        /// extraction and persistence in the background. It returns true on every path that
        /// finishes; errors from the memory lookup propagate to the caller.
        /// </summary>
        public async Task<bool> AddChatToContextAsync(AChatMessage chatMessage, Guid sessionId)
        {
            // On a cache miss, the context is restored from the newest episodic record, so counts
            // and contents survive cache expiry only as far as they were persisted.
            if (!_sessionContexts.TryGet(sessionId, out var context))
            {
                // Check if there's an existing memory record in the database for this session
                var existingMemories = await _memoryService.GetMemoriesBySessionIdAsync(sessionId, "episodic", 1);
                // The lookup asks for at most one record, so only the first result is used. If the
                // record has no agent id, the message's ChatId stands in.
                var existingMemory = existingMemories.FirstOrDefault();

                if (existingMemory != null)
                {
                    // Found existing memory, initialize context from it
                    context = new WorkingContext(
                        existingMemory.UserId,
                        existingMemory.AgentId ?? chatMessage.ChatId)
                    {
                        SessionId = sessionId,
                        MemoryId = existingMemory.Id,
                        Content = WorkingMemoryContent.FromJson(existingMemory.Content)
                    };
                }
                else
                {
                    context = new WorkingContext(chatMessage.UserId, chatMessage.ChatId) { SessionId = sessionId };
                }

                _sessionContexts.Set(sessionId, context);
            }

            // A window of zero turns counting and extraction off for this session; the message is
            // still reported as accepted.
            if (context.ContextWindow == 0)
                return true;

            int messageCount;
            // The context object is shared across concurrent callers, so the increment is locked
            // to give each message a distinct count.
            lock (context)
            {
                messageCount = ++context.MessageCount;
            }

            // With ContextWindow 4, counts 4, 8 and 12 trigger extraction, and each run reads the
            // last 4 messages. Counts 1 to 3 only increment.
            if (messageCount % context.ContextWindow == 0)
            {
                // Not awaited, so the caller returns before extraction finishes, and exceptions
                // inside the task are not seen by the caller.
                _ = Task.Run(async () =>
                {
                    // Extraction and upsert share the semaphore, so a second trigger for the same
                    // session waits until the first has saved.
                    var gate = _sessionLocks.GetOrAdd(sessionId, _ => new SemaphoreSlim(1, 1));
                    await gate.WaitAsync();
                    try
                    {
                        await ExtractEntitiesAndFactsAsync(context);
                        await UpsertInDatabase(sessionId);
                    }
                    finally
                    {
                        gate.Release();
                    }
                });
            }

            // The returned value does not reflect whether background extraction succeeded.
            return true;
        }

        /// <summary>
        /// Feeds free text straight into entity and fact extraction without going through chat
        /// history. It returns false only for null, empty or whitespace text.
        /// </summary>
        public async Task<bool> AddDirectToContextAsync(string content, Guid sessionId)
        {
            if (string.IsNullOrWhiteSpace(content))
                return false;

            if (!_sessionContexts.TryGet(sessionId, out var context))
            {
                // A session first seen here gets user "system", uses the session id as agent id,
                // and gets a window of 4. No stored record is consulted.
                context = new WorkingContext("system", sessionId) { SessionId = sessionId, ContextWindow = 4 };
                _sessionContexts.Set(sessionId, context);
            }

            // Create a synthetic chat message for consistency with existing logic
            var syntheticMessage = new AChatMessage()
            {
                Content = content,
                Role = "user",
                UserId = context.UserId ?? "system",
                ChatId = context.AgentId ?? sessionId
            };

            // Trigger immediate background extraction
            _ = Task.Run(async () =>
            {
                // Uses the same per-session gate as chat-triggered extraction.
                var gate = _sessionLocks.GetOrAdd(sessionId, _ => new SemaphoreSlim(1, 1));
                await gate.WaitAsync();
                try
                {
                    // The text serves as both the extraction input and the user content, so the
                    // relevance filter always runs against it.
                    await ExtractEntitiesAndFactsFromContent(context, content, content);
                    await UpsertInDatabase(sessionId);
                }
                finally
                {
                    gate.Release();
                }
            });

            return true;
        }

        /// <summary>
        /// Returns the formatted entities and facts for prompt injection, or an empty string when
        /// nothing is cached or stored for the session or its window is zero.
        /// </summary>
        public async Task<string> GetWorkingContextAsync(Guid sessionId, int contextWindow)
        {
            if (!_sessionContexts.TryGet(sessionId, out var context))
            {
                // Check if there's an existing memory record in the database for this session
                var existingMemories = await _memoryService.GetMemoriesBySessionIdAsync(sessionId, "episodic", 1);
                var existingMemory = existingMemories.FirstOrDefault();

                if (existingMemory == null)
                {
                    // No record means no prior memory, so no context is created or cached here.
                    return string.Empty;
                }
                else
                {
                    // Found existing memory, initialize context from it
                    context = new WorkingContext(
                        existingMemory.UserId,
                        existingMemory.AgentId ?? Guid.Empty)
                    {
                        SessionId = sessionId,
                        MemoryId = existingMemory.Id,
                        Content = WorkingMemoryContent.FromJson(existingMemory.Content)
                    };
                    _sessionContexts.Set(sessionId, context);
                    
                }
            }

            // A zero window is checked before the argument is applied, so a context with window
            // zero stays at zero and keeps returning empty text.
            if (context.ContextWindow == 0)
                return string.Empty;

            // Overwrites the stored window. Later extraction for this session fetches this many
            // recent messages and uses it as the trigger interval in AddChatToContextAsync.
            context.ContextWindow = contextWindow;
            var formattedContext = FormatWorkingContext(context);

            return await Task.FromResult(formattedContext);
        }

        /// <summary>
        /// Forces a working memory build for a session from its recent messages
        /// and saves the result to the database.
        /// </summary>
        /// <param name="sessionId">The session ID to build working memory for</param>
        /// <param name="contextWindow">Context window size used when the context has none</param>
        public async Task ForceWorkingMemoryBuildAsync(Guid sessionId, int contextWindow, Guid agentId, string userId, bool includeToolCalls = true)
        {
            // Every failure, including the database lookup, is caught and written to the job
            // trace, so callers never see an exception from this method.
            try
            {
                // Check if context already exists, if not create new one
                if (!_sessionContexts.TryGet(sessionId, out var context))
                {
                    // Check if there's an existing memory record in the database for this session
                    var existingMemories = await _memoryService.GetMemoriesBySessionIdAsync(sessionId, "episodic", 1);
                    var existingMemory = existingMemories.FirstOrDefault();

                    if (existingMemory != null)
                    {
                        // Found existing memory, initialize context from it
                        context = new WorkingContext(
                            existingMemory.UserId,
                            existingMemory.AgentId ?? agentId)
                        {
                            SessionId = sessionId,
                            MemoryId = existingMemory.Id,
                            Content = WorkingMemoryContent.FromJson(existingMemory.Content)
                        };
                    }
                    else
                    {
                        // The caller's user, agent and window are used only when neither cache nor
                        // database has a context.
                        context = new WorkingContext(userId, agentId)
                        {
                            SessionId = sessionId,
                            ContextWindow = contextWindow
                        };
                    }

                    _sessionContexts.Set(sessionId, context);
                }
                
                
                // An existing nonzero window is kept; the argument only fills in a zero window.
                if(context.ContextWindow == 0 )
                {
                    context.ContextWindow = contextWindow;
                }
                // Perform extraction with the recent session history
                await ExtractEntitiesAndFactsAsync(context, includeToolCalls);

                // Save to database
                await UpsertInDatabase(sessionId);
            }
            catch (Exception ex)
            {
                // The null-conditional means that, before GetInstance has set a host, the failure
                // is dropped silently.
                _host?.JobTraceWriter.Write(new TraceItem(TraceEvent.ProgramError)
                {
                    Message = $"Failed to force working memory build for session {sessionId}",
                    Severity = TraceSeverity.Error,
                    ActionName = "ForceWorkingMemoryBuild",
                    ErrorInfo = new ErrorInfo(ex)
                });
            }
        }

        /// <summary>
        /// Reads only the cache. After expiry this returns empty even when a stored record exists,
        /// unlike GetWorkingContextAsync.
        /// </summary>
        public async Task<string> GetEntitiesAsync(Guid sessionId)
        {
            if (!_sessionContexts.TryGet(sessionId, out var context))
                return string.Empty;

            return await Task.FromResult(string.Join("\n", context.Content.Entities));
        }

        /// <summary>
        /// Same cache-only rule as GetEntitiesAsync; facts come back one per line, unformatted.
        /// </summary>
        public async Task<string> GetFactsAsync(Guid sessionId)
        {
            if (!_sessionContexts.TryGet(sessionId, out var context))
                return string.Empty;

            return await Task.FromResult(string.Join("\n", context.Content.Facts));
        }

        /// <summary>
        /// Output has the form "\n\nEntities:\n- A\n\nFacts:\n- X\n\n". An empty list leaves its
        /// section blank, so both empty gives six newlines.
        /// </summary>
        private string FormatWorkingContext(WorkingContext context)
        {
            var facts = FormatFacts(context.Content.Facts);
            var entities = FormatEntities(context.Content.Entities);
            return $"\n\n{entities}\n\n{facts}\n\n";
        }

        /// <summary>
        /// Prefixes each fact with "- " under a "Facts:" heading; null or empty gives an empty
        /// string.
        /// </summary>
        private string FormatFacts(List<string> facts)
        {
            if (facts == null || !facts.Any())
                return string.Empty;

            return "Facts:\n" + string.Join("\n", facts.Select(f => $"- {f}"));
        }

        private string FormatEntities(List<string> entities)
        {
            if (entities == null || !entities.Any())
                return string.Empty;

            return "Entities:\n" + string.Join("\n", entities.Select(e => $"- {e}"));
        }

        /// <summary>
        /// Builds the extraction input from recent history and runs the shared extraction pipeline.
        /// </summary>
        private async Task ExtractEntitiesAndFactsAsync(WorkingContext context, bool includeToolCalls = true)
        {
            // Fetches ContextWindow messages for the session.
            var messagesResponse = await _chatService.GetRecentMessagesAsync(context.ContextWindow, context.SessionId);

            // A failed or empty history ends extraction with no change to the context and no
            // persona update.
            if (messagesResponse.HttpCode != HttpResponseCode.AOk || !messagesResponse.Result.Any())
                return;

            var allMessages = messagesResponse.Result;

            // With tool calls excluded, a message is kept only if it has no ToolCallId and no
            // ToolCallValues.
            if (!includeToolCalls)
            {
                allMessages = allMessages.Where(m => string.IsNullOrEmpty(m.ToolCallId) &&
                                                   (m.ToolCallValues == null || !m.ToolCallValues.Any())).ToList();
            }

            // The user-only text feeds the relevance filter. Role matching ignores case, so "User"
            // and "user" both count.
            var userMessages = allMessages.Where(m => m.Role.Equals("user", StringComparison.OrdinalIgnoreCase));
            var allMessagesText = allMessages.Select(m => $"{m.Role}: {m.Content}");
            var primaryContent = string.Join("\n", userMessages.Select(m => $"User: {m.Content}"));
            var fullContext = string.Join("\n", allMessagesText);

            // For messages "user: hi" and "assistant: hello", the input is "PRIMARY CONTENT (User
            // Messages):\nUser: hi\n\nFULL CONTEXT:\nuser: hi\nassistant: hello". With no user
            // messages, only the full text is sent.
            var contentForExtraction = !string.IsNullOrEmpty(primaryContent)
                ? $"PRIMARY CONTENT (User Messages):\n{primaryContent}\n\nFULL CONTEXT:\n{fullContext}"
                : fullContext;

            // Persona update runs in the background on the filtered messages and is not awaited.
            TriggerPersonaUpdate(context.UserId, allMessages);
            await ExtractEntitiesAndFactsFromContent(context, contentForExtraction, primaryContent);
        }

        /// <summary>
        /// Entities are extracted, filtered, merged with known ones and appended. Facts are then
        /// extracted against the full entity list, old and new, and folded into the context's fact
        /// list.
        /// </summary>
        private async Task ExtractEntitiesAndFactsFromContent(WorkingContext context, string contentForExtraction, string userContent)
        {
            var entities = await ExtractEntitiesAsync(contentForExtraction);

            // If userContent is empty the filter is skipped and all extracted entities pass
            // through.
            var filteredEntities = await FilterRelevantEntitiesAsync(entities, userContent);

            // This call can remove replaced entries from context.Content.Entities directly, since
            // that list is passed in.
            var uniqueEntities = await ResolveDuplicateEntitiesAsync(filteredEntities, context.Content.Entities);
            foreach (var entity in uniqueEntities)
            {
                // Exact string match only; near-duplicates were already handled by the resolution
                // step.
                if (!context.Content.Entities.Contains(entity))
                {
                    context.Content.Entities.Add(entity);
                }
            }

            // Fact extraction sees every entity in the context, not only the ones found in this
            // run.
            var newFacts = await ExtractFactsAsync(contentForExtraction, context.Content.Entities);
            await ProcessFactsAsync(context, newFacts);
        }

        /// <summary>
        /// Fire-and-forget; exceptions from UpdatePersonaAsync stay inside the task.
        /// </summary>
        private void TriggerPersonaUpdate(string userId, IEnumerable<AChatMessage> messages)
        {
            _ = Task.Run(async () =>
            {
                await _memoryService.UpdatePersonaAsync(userId, messages);
            });
        }

        /// <summary>
        /// Asks the model for one entity per line as "Name: description". An empty reply yields an
        /// empty list.
        /// </summary>
        private async Task<List<string>> ExtractEntitiesAsync(string messages)
        {
            // A new registry and client are created on every prompt call in this class.
            var llmRegistry = new LlmClientRegistry(new CancellationTokenSource(), false);
            var llm = llmRegistry.GenerationClient;
            var prompt = $@"
<MESSAGES>
{messages}
</MESSAGES>

Extract ONLY conversation-specific entities that are relevant to THIS particular conversation and user.
Focus primarily on the PRIMARY CONTENT section (user messages) when extracting entities.

Guidelines:
1. Extract SPECIFIC entities: people's names, specific projects, specific systems, specific dates, specific locations
2. Prioritize entities mentioned by the USER, not the assistant's explanations
3. DO NOT extract general concepts, definitions, or knowledge (e.g., ""Working Memory"", ""Chat Agent"", ""Task Management"")
4. DO NOT extract entities from assistant explanations or educational content
5. DO NOT extract abstract concepts or categories that are part of general knowledge
6. Focus on: proper nouns, specific instances, user-mentioned specifics, concrete items the user cares about
7. Only extract entities that would be useful to remember for THIS specific user's future conversations
8. If the user mentions specific preferences, goals, or concrete items, extract those
9. Ignore theoretical examples, definitions, or general explanations provided by the assistant
10. Look for entities that represent the user's personal context, not general domain knowledge

Return ONLY entities that are specific to this conversation and user, one per line in format: 'EntityName: Brief description'
If no conversation-specific entities are found, return an empty response.";

            var response = await llm.GetCompletionAsync(prompt);

            try
            {
                // Blank lines are removed and whitespace trimmed, so each list item is one
                // non-empty reply line.
                return response.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Keeps only entities the model marks with KEEP. Lines marked REMOVE, and any other text,
        /// are discarded.
        /// </summary>
        private async Task<List<string>> FilterRelevantEntitiesAsync(List<string> entities, string userContent)
        {
            // With no entities or no user text there is nothing to check against, so the input
            // list is returned unchanged.
            if (!entities.Any() || string.IsNullOrEmpty(userContent))
                return entities;

            var llmRegistry = new LlmClientRegistry(new CancellationTokenSource(), false);
            var llm = llmRegistry.GenerationClient;
            var prompt = $@"
<USER_CONTENT>
{userContent}
</USER_CONTENT>
<EXTRACTED_ENTITIES>
{string.Join("\n", entities)}
</EXTRACTED_ENTITIES>

Validate which of the extracted entities are truly relevant for remembering about this specific user.

Guidelines:
1. Keep entities that represent specific people, places, projects, or items the user mentioned
2. Keep entities that represent user's personal goals, preferences, or concrete situations
3. REMOVE entities that are general concepts or knowledge domains
4. REMOVE entities that are just topics the user asked about for learning purposes
5. REMOVE entities that are from assistant explanations rather than user's personal context
6. Focus on what would be useful to remember about THIS USER specifically

For each entity, respond with either:
- KEEP: [entity] - if it's relevant to remember about this user
- REMOVE: [entity] - if it's general knowledge or not user-specific

Example:
KEEP: ProjectX: User's current work project
REMOVE: Machine Learning: General topic user asked about";

            var response = await llm.GetCompletionAsync(prompt);

            try
            {
                var filteredEntities = new List<string>();
                var lines = response.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

                foreach (var line in lines)
                {
                    // The prefix check ignores case. "KEEP: ProjectX: work project" becomes
                    // "ProjectX: work project".
                    if (line.StartsWith("KEEP:", StringComparison.OrdinalIgnoreCase))
                    {
                        var entity = line.Substring("KEEP:".Length).Trim();
                        filteredEntities.Add(entity);
                    }
                }

                // A reply with no KEEP lines yields an empty list, dropping every entity from this
                // run.
                return filteredEntities;
            }
            catch
            {
                return entities;
            }
        }

        /// <summary>
        /// Asks for facts shaped as "EntityA RELATION EntityB: description", one per line.
        /// </summary>
        private async Task<List<string>> ExtractFactsAsync(string messages, List<string> entities)
        {
            // With no entities the model is not called and no facts are produced.
            if (!entities.Any())
                return new List<string>();

            var llmRegistry = new LlmClientRegistry(new CancellationTokenSource(), false);
            var llm = llmRegistry.GenerationClient;
            var prompt = $@"
<MESSAGES>
{messages}
</MESSAGES>
<ENTITIES>
{string.Join("\n", entities)}
</ENTITIES>

Extract ONLY conversation-specific facts about relationships between the listed ENTITIES from the messages above.
Focus primarily on the PRIMARY CONTENT section (user messages) for fact extraction.

Guidelines:
1. Extract facts ONLY about the specific entities listed above, not general knowledge
2. Focus on facts that are specific to THIS conversation and user's personal context
3. Prioritize facts from USER messages, not assistant explanations
4. DO NOT extract general knowledge relationships (e.g., ""Working Memory ENHANCES Chat Agent"")
5. DO NOT extract facts from assistant explanations, definitions, or educational content
6. Extract facts about: user's specific goals, preferences, tasks, requests, personal situations, or concrete actions
7. Each fact should represent a clear relationship between two DISTINCT entities from the list
8. Format each fact as: 'EntityA RELATION_TYPE EntityB: detailed description'
9. Use all-caps for RELATION_TYPE (e.g., HAS_TASK, WANTS_TO_IMPROVE, WORKING_ON, PREFERS, NEEDS)
10. Include temporal information only if it's conversation-specific (not general timelines)
11. Only extract facts that would be useful to remember for THIS specific user's future conversations
12. DO NOT return any explanatory text or messages like 'I'm sorry' or 'No facts found'
13. If no valid facts are found, return an empty response

Return conversation-specific facts only, one fact per line.
If no conversation-specific facts are found, return an empty response.";

            var response = await llm.GetCompletionAsync(prompt);

            try
            {
                return response.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// Handles each candidate fact in order: add any dates, resolve it against known facts,
        /// drop facts it invalidates, then append it if not already present. Earlier facts in the
        /// batch affect how later ones resolve.
        /// </summary>
        private async Task ProcessFactsAsync(WorkingContext context, List<string> newFacts)
        {
            foreach (var fact in newFacts)
            {
                // First, extract temporal information
                var temporalFact = await ExtractTemporalInfoAsync(fact, context);

                // Then resolve against existing facts
                var (shouldAdd, resolvedFact) = await ResolveFactAsync(temporalFact, context.Content.Facts);

                // A false result (duplicate, unrecognised reply or malformed conflict) skips both
                // invalidation and adding.
                if (shouldAdd)
                {
                    // Check for invalidation of existing facts
                    await CheckFactInvalidationAsync(resolvedFact, context);

                    // Add new fact if it wasn't a duplicate
                    if (!context.Content.Facts.Contains(resolvedFact))
                    {
                        // Appended after invalidation, so the new fact is never among the facts
                        // checked for invalidation.
                        context.Content.Facts.Add(resolvedFact);
                    }
                }
            }
        }

        /// <summary>
        /// Classifies a new fact against the existing list and may remove entries from that list,
        /// which is context.Content.Facts. It returns whether to add and the text to add.
        /// </summary>
        private async Task<(bool shouldAdd, string resolvedFact)> ResolveFactAsync(string newFact, List<string> existingFacts)
        {
            // The first fact of a context is accepted without a model call.
            if (!existingFacts.Any())
                return (true, newFact);

            var llmRegistry = new LlmClientRegistry(new CancellationTokenSource(), false);
            var llm = llmRegistry.GenerationClient;
            var prompt = $@"
<EXISTING FACTS>
{string.Join("\n", existingFacts)}
</EXISTING FACTS>
<NEW FACT>
{newFact}
</NEW FACT>

Determine if the NEW FACT is semantically the same as or conflicts with any of the EXISTING FACTS.
Consider:
1. The same relationship might be expressed differently
2. Facts might have overlapping temporal information
3. The new fact might provide more details about an existing relationship
4. The new fact might contradict or update an existing fact

If the new fact matches an existing one:
1. Return 'DUPLICATE: [existing fact]'
2. If the new fact provides more complete information, return 'UPDATE: [merged fact]'
If it contradicts an existing fact:
3. Return 'CONFLICT: [conflicting fact] -> [new fact with temporal context]'
If it's a completely new fact:
4. Return 'NEW: {newFact}'

Return exactly one line starting with either DUPLICATE:, UPDATE:, CONFLICT:, or NEW:";

            var response = await llm.GetCompletionAsync(prompt);
            var normalizedResponse = response.Trim();

            // Prefix checks are case-sensitive; replies in other casing fall through to the final
            // return and the fact is dropped.
            if (normalizedResponse.StartsWith("UPDATE:"))
            {
                var updatedFact = normalizedResponse["UPDATE:".Length..].Trim();
                // The merged fact replaces the old one only if IsSameRelation finds an entry whose
                // first three tokens match the new fact. Otherwise both are kept.
                var existingFact = existingFacts.FirstOrDefault(f => IsSameRelation(f, newFact));
                if (existingFact != null)
                {
                    existingFacts.Remove(existingFact);
                }
                return (true, updatedFact);
            }
            else if (normalizedResponse.StartsWith("CONFLICT:"))
            {
                // For "CONFLICT: A LIKES B -> A DISLIKES B", the parts are "A LIKES B" and "A
                // DISLIKES B".
                var parts = normalizedResponse["CONFLICT:".Length..].Split("->", StringSplitOptions.TrimEntries);
                // Any reply not split into exactly two parts at "->" falls through and the fact is
                // not added.
                if (parts.Length == 2)
                {
                    var conflictingFact = parts[0];
                    var revisedNewFact = parts[1];
                    existingFacts.Remove(conflictingFact);
                    return (true, revisedNewFact);
                }
            }
            else if (normalizedResponse.StartsWith("NEW:"))
            {
                return (true, newFact);
            }

            // DUPLICATE replies end here too, so duplicates are neither added nor changed.
            return (false, newFact);
        }

        /// <summary>
        /// Compares the first three tokens after splitting on spaces and colons. "Alice WORKS_ON
        /// ProjectX: details" gives "Alice", "WORKS_ON", "ProjectX". Multi-word entity names shift
        /// these positions.
        /// </summary>
        private bool IsSameRelation(string fact1, string fact2)
        {
            // Extract entities and relation from both facts
            var parts1 = fact1.Split([':', ' '], StringSplitOptions.RemoveEmptyEntries);
            var parts2 = fact2.Split([':', ' '], StringSplitOptions.RemoveEmptyEntries);

            // A fact with fewer than three tokens never matches.
            if (parts1.Length < 3 || parts2.Length < 3)
                return false;

            // Compare entity and relation
            return parts1[0] == parts2[0] && // Source entity
                   parts1[1] == parts2[1] && // Relation type
                   parts1[2] == parts2[2];   // Target entity
        }

        /// <summary>
        /// Appends a date range to a fact when the model finds one, giving "fact (Since: X)" or
        /// "fact (From: X To: Y)". Otherwise the fact is returned unchanged.
        /// </summary>
        private async Task<string> ExtractTemporalInfoAsync(string fact, WorkingContext context)
        {
            var llmRegistry = new LlmClientRegistry(new CancellationTokenSource(), false);
            var llm = llmRegistry.GenerationClient;
            // History is fetched again for every fact, using the context's current window.
            var messagesResponse = await _chatService.GetRecentMessagesAsync(context.ContextWindow, context.SessionId);
            if (messagesResponse.HttpCode != HttpResponseCode.AOk || !messagesResponse.Result.Any())
                return fact;

            var messages = messagesResponse.Result.ToList();
            // The newest returned message is treated as the current message and the rest as prior
            // context. This relies on the order the chat service returns.
            var currentMessage = messages.Last();
            var previousMessages = string.Join("\n", messages.Take(messages.Count - 1).Select(m => $"{m.Role}: {m.Content}"));

            var prompt = $@"
<PREVIOUS MESSAGES>
{previousMessages}
</PREVIOUS MESSAGES>
<CURRENT MESSAGE>
{currentMessage.Role}: {currentMessage.Content}
</CURRENT MESSAGE>
<REFERENCE TIMESTAMP>
{DateTime.UtcNow:o}
</REFERENCE TIMESTAMP>
<FACT>
{fact}
</FACT>

IMPORTANT: Only extract time information if it is part of the provided fact. Otherwise ignore the time mentioned.
Make sure to do your best to determine the dates if only the relative time is mentioned. (eg 10 years ago, 2 mins ago)
based on the provided reference timestamp
If the relationship is not of spanning nature, but you are still able to determine the dates, set the valid_at only.
Definitions:
- valid_at: The date and time when the relationship described by the edge fact became true or was established.
- invalid_at: The date and time when the relationship described by the edge fact stopped being true or ended.
Task:
Analyze the conversation and determine if there are dates that are part of the edge fact. Only set dates if they explicitly
relate to the formation or alteration of the relationship itself.
Guidelines:
1. Use ISO 8601 format (YYYY-MM-DDTHH:MM:SS.SSSSSSZ) for datetimes.
2. Use the reference timestamp as the current time when determining the valid_at and invalid_at dates.
3. If the fact is written in the present tense, use the Reference Timestamp for the valid_at date
4. If no temporal information is found that establishes or changes the relationship, leave the fields as null.
5. Do not infer dates from related events. Only use dates that are directly stated to establish or change the relationship.
6. For relative time mentions directly related to the relationship, calculate the actual datetime based on the reference timestamp.
7. If only a date is mentioned without a specific time, use 00:00:00 (midnight) for that date.
8. If only year is mentioned, use January 1st of that year at 00:00:00.
9. Always include the time zone offset (use Z for UTC if no specific time zone is mentioned).

Return only a valid JSON object with valid_at and invalid_at fields, or null if not applicable. Do not include any backticks or markdown formatting.";

            var response = await llm.GetCompletionAsync(prompt);
            try
            {
                // Clean up the response
                var cleanedResponse = response.Trim()
                    .Replace("```json", "")
                    .Replace("```", "")
                    .Trim();

                // Property names in TemporalInfo match the JSON keys exactly. A reply of "null"
                // deserializes to null and leaves the fact unchanged.
                var result = JsonSerializer.Deserialize<TemporalInfo>(cleanedResponse);

                // If we got valid temporal info with at least valid_at
                string temporalSuffix = "";
                // A suffix is only added when valid_at is present; invalid_at alone is ignored.
                if (!string.IsNullOrEmpty(result?.valid_at))
                {
                    if (string.IsNullOrEmpty(result.invalid_at))
                    {
                        temporalSuffix = $" (Since: {result.valid_at})";
                    }
                    else
                    {
                        temporalSuffix = $" (From: {result.valid_at} To: {result.invalid_at})";
                    }
                }

                return string.IsNullOrEmpty(temporalSuffix) ? fact : fact + temporalSuffix;
            }
            catch (Exception ex)
            {
                // Parse failures are logged to the console and the fact is kept without dates, so
                // extraction continues.
                Console.WriteLine($"Error parsing temporal info: {ex.Message}");
                Console.WriteLine($"Raw response: {response}");
                return fact;
            }
        }

        /// <summary>
        /// Removes existing facts the model lists as invalidated by the new fact, matching by exact
        /// text.
        /// </summary>
        private async Task CheckFactInvalidationAsync(string newFact, WorkingContext context)
        {
            var llmRegistry = new LlmClientRegistry(new CancellationTokenSource(), false);
            var llm = llmRegistry.GenerationClient;
            var prompt = $@"
<EXISTING FACTS>
{string.Join("\n", context.Content.Facts)}
</EXISTING FACTS>
<NEW FACT>
{newFact}
</NEW FACT>

Determine if the new edge contradicts or invalidates any of the existing edges:
Guidelines:
1. Look for direct contradictions (e.g., ""A loves B"" vs ""A hates B"")
2. Consider temporal changes (e.g., ""A worked for B"" might be invalidated by ""A quit B"")
3. For each invalidated edge, specify which edge ID should be invalidated and why
4. Only mark edges as invalidated if there is a clear contradiction, not just a refinement

Return each invalidated fact on a new line prefixed with 'INVALID:'";

            var response = await llm.GetCompletionAsync(prompt);
            var normalizedResponse = response.Trim();

            // An empty reply or "NONE" means nothing is invalidated.
            if (string.IsNullOrEmpty(normalizedResponse) || normalizedResponse.Equals("NONE", StringComparison.OrdinalIgnoreCase))
                return;

            // Process each invalid fact
            var invalidFacts = normalizedResponse.Split('\n', StringSplitOptions.RemoveEmptyEntries)
                .Where(f => f.StartsWith("INVALID:"))
                .Select(f => f["INVALID:".Length..].Trim())
                .ToList();

            // Lines not starting exactly with "INVALID:", and returned texts that match no stored
            // fact, remove nothing.
            foreach (var invalidFact in invalidFacts)
            {
                context.Content.Facts.Remove(invalidFact);
            }
        }

        /// <summary>
        /// Returns the new entities to add. On UPDATE it also removes the older entry from
        /// existingEntities, which is the context's own list.
        /// </summary>
        private async Task<List<string>> ResolveDuplicateEntitiesAsync(List<string> newEntities, List<string> existingEntities)
        {
            // With no known entities, everything is new and no model calls are made.
            if (!existingEntities.Any())
                return newEntities;

            var llmRegistry = new LlmClientRegistry(new CancellationTokenSource(), false);
            var llm = llmRegistry.GenerationClient;
            var uniqueEntities = new List<string>();

            // One model call per new entity. Removals from earlier iterations shrink the list
            // shown in later prompts.
            foreach (var newEntity in newEntities)
            {
                var prompt = $@"
<EXISTING ENTITIES>
{string.Join("\n", existingEntities)}
</EXISTING ENTITIES>
<NEW ENTITY>
{newEntity}
</NEW ENTITY>

Determine if the NEW ENTITY is semantically the same as any of the EXISTING ENTITIES.
Consider:
1. Different names might refer to the same entity (e.g., 'John Smith' vs 'John')
2. Descriptions might be different but complementary
3. Titles or roles might have changed but still refer to the same person
4. Abbreviations or alternate names might be used

If the new entity matches an existing one:
1. Return 'DUPLICATE: [existing entity string]'
2. If the new entity provides more complete information, return 'UPDATE: [merged entity string]'
If it's a new unique entity:
3. Return 'NEW: {newEntity}'

Return exactly one line starting with either DUPLICATE:, UPDATE:, or NEW:";

                var response = await llm.GetCompletionAsync(prompt);
                var normalizedResponse = response.Trim();

                // Replies other than UPDATE or NEW, including DUPLICATE, drop the entity.
                if (normalizedResponse.StartsWith("UPDATE:"))
                {
                    var updatedEntity = normalizedResponse["UPDATE:".Length..].Trim();
                    // Matches on the name before the first colon. "John: engineer" replaces an
                    // existing "John: developer" with the merged string.
                    var existingEntity = existingEntities.FirstOrDefault(e =>
                        e.Split(':')[0].Trim() == newEntity.Split(':')[0].Trim());
                    if (existingEntity != null)
                    {
                        existingEntities.Remove(existingEntity);
                    }
                    uniqueEntities.Add(updatedEntity);
                }
                else if (normalizedResponse.StartsWith("NEW:"))
                {
                    uniqueEntities.Add(newEntity);
                }
            }

            // Entities are not checked against each other, so two equal new ones can both be
            // returned; the caller's Contains check then adds one.
            return uniqueEntities;
        }

        /// <summary>
        /// Writes the cached context as the session's episodic short-term memory record.
        /// </summary>
        public async Task UpsertInDatabase(Guid sessionId)
        {
            // Nothing is saved for a session no longer in the cache, even if extraction just
            // updated its context.
            if (!_sessionContexts.TryGet(sessionId, out var context))
                return;

            var memory = new MemoryEntry
            {
                UserId = context.UserId,
                AgentId = context.AgentId,
                MemoryType = "episodic",
                Content = context.Content.ToJson(),
                IsArchived = false,
                IsShortTerm = true,
                LastAccessed = DateTime.UtcNow,
                SessionId = sessionId
            };

            // An empty MemoryId means no record exists yet. The first save creates one and later
            // saves update it.
            if (context.MemoryId == Guid.Empty)
            {
                // The id is stored on the context so the next upsert updates this record rather
                // than creating another.
                memory.Id = context.MemoryId = Guid.NewGuid();
                memory.CreatedAt = DateTime.UtcNow;
                await _memoryService.StoreMemoryAsync(memory);
            }
            else
            {
                memory.Id = context.MemoryId;
                await _memoryService.UpdateMemoryAsync(memory);
            }
        }

        /// <summary>
        /// Disposes the cache once. Further calls do nothing, and the semaphores are left as they
        /// are.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                _sessionContexts?.Dispose();
                _disposed = true;
            }
        }

        /// <summary>
        /// Holds the model's date reply. The lower-case property names mirror the JSON keys asked
        /// for in the prompt.
        /// </summary>
        private class TemporalInfo
        {
            /// <summary>
            /// Null when the model reports no start date.
            /// </summary>
            public string? valid_at { get; set; }
            public string? invalid_at { get; set; }
        }
    }
}
