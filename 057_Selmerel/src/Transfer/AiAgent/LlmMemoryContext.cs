/*
 * Gives one session its message history and shared context, both built from the same host and
 * session id, plus blocking access to working memory through MemoryService. Each memory method
 * creates a new MemoryService per call and waits synchronously on its async result; with no host
 * they return an empty string or do nothing.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.MemoryManagement;
using System;

namespace Selmerel.Transfer.AiAgent
{
    public class LlmMemoryContext
    {

        public AiLlmMessageHistory Messages { get; }
        public LlmSharedContext SharedContext { get; }

        /// <summary>
        /// Nullable although the constructor takes a non-nullable host; the null checks below guard
        /// every working-memory call.
        /// </summary>
        private readonly IServerComponentHost? _host;
        private readonly Guid _sessionId;
        /// <summary>
        /// Used only as the second argument to GetWorkingMemoryContextAsync.
        /// </summary>
        private readonly int _contextWindow;

        public LlmMemoryContext(IServerComponentHost host, Guid sessionId, int contextWindow, LlmClient summarizeClient)
        {
            _host = host;
            _sessionId = sessionId;
            Messages = new AiLlmMessageHistory(summarizeClient, sessionId, host);
            SharedContext = new LlmSharedContext(host, sessionId);
            _contextWindow = contextWindow;
        }

        public string GetWorkingMemory()
        {
            if (_host is null)
            {
                return string.Empty;
            }

            MemoryService memoryService = new MemoryService(_host);
            // .Result blocks until the task ends and wraps failures in AggregateException, whereas
            // GetAwaiter().GetResult() rethrows the original exception.
            return memoryService.GetWorkingMemoryContextAsync(_sessionId, _contextWindow).Result;
        }

        public void AddToWorkingMemory(string content)
        {
            // Null or empty content returns early, so the service is never called for it.
            if (_host is null || string.IsNullOrEmpty(content))
            {
                return;
            }
            
            MemoryService memoryService = new MemoryService(_host);
            memoryService.AddToWorkingMemoryAsync(content, _sessionId).GetAwaiter().GetResult();
        }

        public string GetEntities()
        {
            if(_host is null)
            {
                return string.Empty;
            }
            
            var memoryService = new MemoryService(_host);
            return memoryService.GetWorkingMemoryEntitiesAsync(_sessionId).Result;
        }

        public string GetFacts()
        {
            if (_host is null)
            {
                return string.Empty;
            }
            
            var memoryService = new MemoryService(_host);
            return memoryService.GetWorkingMemoryFactsAsync(_sessionId).Result;
        }
    }
}
