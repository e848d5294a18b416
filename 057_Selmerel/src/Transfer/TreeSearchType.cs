namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents the directions during tree search.
    /// </summary>
    public enum TreeSearchType
    {
        /// <summary>
        /// Represents the direction is not specified.
        /// </summary>
        NotSpecified,

        /// <summary>
        /// Represents an input meta tree.
        /// </summary>
        Input,

        /// <summary>
        /// Represents an output meta tree.
        /// </summary>
        Output,
        DestinationTree,
        RootNodeOnly,
        SourceTree
    }
}
