namespace Selmerel.Transfer
{
    /// <summary>
    /// Used to mark components that can share a single instance among multiple flows.
    /// </summary>
    public interface ISupportsInstanceSharing
    {
        /// <summary>
        /// Whether this component shares one instance across flows.
        /// </summary>
        bool SharingInstance { get; }

        /// <summary>
        /// Key that flows use to find the shared instance.
        /// </summary>
        string SharedInstanceKey { get; }
    }
}
