using System;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// The layout used to write reconcile results.
    /// </summary>
    public enum ReconcileOutputType
    {
        SideBySideElementWithChangeFlag,
        OriginalLayout,
        OriginalLayoutWithChangedElementCollection
    }

    /// <summary>
    /// A set of flags. All is 15, the sum of every result bit.
    /// </summary>
    [Flags]
    public enum ReconcileResultType
    {
        /// <summary>
        /// Indicates that there were no matches
        /// </summary>
        Inserted = 1,

        /// <summary>
        /// Indicates direct deletions, e.g., record is in target and not in source
        /// </summary>
        Deleted = 2,

        /// <summary>
        /// Indicates that there were no changes
        /// </summary>
        Unchanged = 4,

        /// <summary>
        /// Indicates changes to match
        /// </summary>
        Updated = 8,

        /// <summary>
        /// Indicates everything
        /// </summary>
        All = Unchanged | Inserted | Deleted | Updated
    }
}
