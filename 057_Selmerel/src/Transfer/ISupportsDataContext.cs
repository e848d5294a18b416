namespace Selmerel.Transfer
{
    /// <summary>
    /// Action supporting data context.
    /// Data contexts are written in natural language and replace code to perform special scenarios
    /// such as identifying duplicates in source, removing currency symbols etc.
    /// </summary>
    public interface ISupportsDataContext
    {
        /// <summary>
        /// Short topic naming the data context.
        /// </summary>
        string Topic { get; set; }

        /// <summary>
        /// Natural-language text of the context.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Whether a context is set for the action.
        /// </summary>
        bool HasContext { get; set; }
    }
}
