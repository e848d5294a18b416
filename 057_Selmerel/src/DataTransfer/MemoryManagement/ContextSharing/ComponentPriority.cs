namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing
{
    /// <summary>
    /// Defines the priority of a context component (higher number = higher priority).
    /// </summary>
    public enum ComponentPriority
    {
        /// <summary>Low priority component.</summary>
        Low = 1,

        /// <summary>Medium priority component.</summary>
        Medium = 2,

        /// <summary>High priority component.</summary>
        High = 3,

        /// <summary>Critical priority component.</summary>
        Critical = 4
    }
}
