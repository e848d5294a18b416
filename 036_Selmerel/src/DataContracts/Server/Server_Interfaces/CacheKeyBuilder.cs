namespace Selmerel.DataContracts.Server.Server_Interfaces
{
    /// <summary>
    /// Provides an abstract base class for constructing cache keys
    /// consistently across cache service implementations.
    /// </summary>
    public abstract class CacheKeyBuilder
    {
        /// <summary>
        /// Constructs a cache key by combining the prefix and the raw unique string.
        /// Ensures consistent key format across all caching operations.
        /// </summary>
        /// <param name="uniqueString">The unique string representing a specific cached item.</param>
        /// <returns>A formatted cache key string.</returns>
        public virtual string BuildKey(string uniqueString)
        {
            // With Prefix "chat", "abc" becomes "chat:abc". An override must keep producing the
            // same format, or existing entries will no longer be found.
            return $"{Prefix}:{uniqueString}";
        }

        /// <summary>
        /// Returns the prefix used to distinguish different cache categories.
        /// To be implemented by derived classes to define specific prefixes.
        /// </summary>
        protected abstract string Prefix { get; }
    }
}
