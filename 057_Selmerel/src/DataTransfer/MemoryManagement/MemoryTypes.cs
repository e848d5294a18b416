namespace Selmerel.DataTransfer.MemoryManagement
{
    /// <summary>
    /// Types of memory entries in the system
    /// </summary>
    public static class MemoryTypes
    {
        /// <summary>
        /// Short-term memory of events and actions (episodic memory)
        /// </summary>
        public const string Episodic = "episodic";

        /// <summary>
        /// Long-term knowledge and facts (semantic memory)
        /// </summary>
        public const string Semantic = "semantic";

        /// <summary>
        /// Memory of procedures and workflows
        /// </summary>
        public const string Procedural = "procedural";
    }

    /// <summary>
    /// Types of relationships between memory entries
    /// </summary>
    public static class RelationshipTypes
    {
        /// <summary>
        /// Indicates that one memory elaborates on another
        /// </summary>
        public const string Elaborates = "elaborates";

        /// <summary>
        /// Indicates that one memory contradicts another
        /// </summary>
        public const string Contradicts = "contradicts";

        /// <summary>
        /// Indicates that one memory supports another
        /// </summary>
        public const string Supports = "supports";

        /// <summary>
        /// Indicates that one memory causes another
        /// </summary>
        public const string Causes = "causes";

        /// <summary>
        /// Indicates that one memory precedes another in time
        /// </summary>
        public const string Precedes = "precedes";

        /// <summary>
        /// Indicates that one memory follows another in time
        /// </summary>
        public const string Follows = "follows";

        /// <summary>
        /// Indicates that one memory specializes another
        /// </summary>
        public const string Specializes = "specializes";

        /// <summary>
        /// Indicates that one memory generalizes another
        /// </summary>
        public const string Generalizes = "generalizes";
    }
}
