namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing
{
    /// <summary>
    /// Defines the types of context components that can be shared across system components.
    /// </summary>
    public enum ContextComponentType
    {
        /// <summary>Context from working memory (short-term cache).</summary>
        WorkingMemory,

        /// <summary>Context from long-term memory sources.</summary>
        Memory,

        /// <summary>Context shared between agents in a session.</summary>
        SharedContext,

        /// <summary>Context from chat history.</summary>
        ChatHistory
    }
}
