/*
 * Gives the single-prompt processor a conversation list supplied by the caller, which subclasses
 * read and append to in place of stored interactions.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer.Server.Interaction;

namespace Selmerel.Transfer.AiAgent;

public class AiSinglePromptAgentNonPersistedProcessor : AiSinglePromptAgentProcessor
{
    /// <summary>
    /// Not copied, so changes reach the caller's list itself.
    /// </summary>
    protected readonly List<LlmInteraction> Interactions;

    public AiSinglePromptAgentNonPersistedProcessor(AiTemplate template, List<LlmInteraction> interactions, SinglePromptAiAgentSession session) : base(template, session)
    {
        Interactions = interactions;
    }
}
