namespace Selmerel.Transfer
{
    /// <summary>
    /// Operation carried out while parameters are walked; None only raises the events.
    /// </summary>
    public enum ParameterOperation
    {
        /// <summary>
        /// Default Enum, just raises events
        /// </summary>
        None,

        /// <summary>
        /// Resolves expressions with actual values in parameters
        /// </summary>
        ResolveExpressions,

        /// <summary>
        /// Resolves paths to actual values
        /// </summary>
        ReplacePaths,

        /// <summary>
        /// Verifies the mapping
        /// </summary>
        Verify,

        /// <summary>
        /// Rewrites parameters written with legacy enclosures
        /// </summary>
        ReplaceLegacyEnclosures
    }
}
