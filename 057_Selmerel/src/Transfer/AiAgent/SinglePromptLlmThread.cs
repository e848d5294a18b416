/*
 * Supplies the LLM conversation history for a single-prompt agent session. It takes the host,
 * trace writer, session id, user name and context window size from the session and template, then
 * reads the stored interactions for that user and session.
 */
using Selmerel.Core;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.Transfer.Server.Interaction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent
{
    internal class SinglePromptLlmThread : LlmThreadBase
    {
        public SinglePromptLlmThread(SinglePromptAiAgentSession session,
                                     AiTemplate template,
                                     LlmInteraction? systemPrompt
        )
            : base(session, template, systemPrompt)
        {
        }

        /// <summary>
        /// Public wrapper over the base class's GetMessagesCore.
        /// </summary>
        public async Task<IEnumerable<LlmInteraction>> GetMessages()
        {
            var messages = await GetMessagesCore();
            return messages;
        }
        protected override Core.IServerComponentHost Host => _session.Host;

        protected override TraceWriter TraceWriter => _session.TraceWriter;

        protected override Guid SessionId => _session.SessionId;

        protected override string UserName => _session.UserInfo.UserName;

        protected override int WorkingMemoryContextWindow => Template.Llm.WorkingMemoryContextWindow;
        /// <summary>
        /// Loads up to WorkingMemoryContextWindow recent interactions and drops everything before
        /// the first System-role entry. For [user, assistant, system, user] the index is 2, so
        /// [system, user] is returned; with no System entry the whole list is kept.
        /// </summary>
        protected override async Task<IEnumerable<LlmInteraction>> GetChatMessagesImpl()
        {

            var interactionService = new LlmInteractionService(_session.Host);

            var result = await interactionService.GetRecentInteractions(Template.Llm.WorkingMemoryContextWindow,
                _session.UserInfo.UserName, null, _session.SessionId, null, true);
            var messages = result.Result.ToList();
            var systemInteractionIndex = messages.FindIndex(m => m.Role == MessageSource.System.GetDescription());

            var conversationInteractions = systemInteractionIndex < 0
                                               ? messages
                                               : messages.Skip(systemInteractionIndex);

            return conversationInteractions;
        }
    }
}
