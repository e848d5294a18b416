/*
 * Process-wide registry mapping each message queue provider type to one provider instance.
 * Instance lazily creates the single object under a lock with a second null check, so concurrent
 * first calls create it only once. Providers are registered with AddProvider and looked up through
 * the indexer, which throws for an unregistered type.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Singleton that returns a message queue provider for the given message queue type.
    /// </summary>
    /// <example>
    /// var provider = InstalledMessageQueueProviders.Instance[MessageQueueProviderType.AmazonMQ]
    /// </example>
    public class InstalledMessageQueueProviders
    {
        private static InstalledMessageQueueProviders _Instance = null;
        /// <summary>
        /// Holds at most one provider per type; the map itself is not guarded by a lock.
        /// </summary>
        private readonly Dictionary<MessageQueueProviderType, IMessageQueueProvider> _InstalledProviders = new Dictionary<MessageQueueProviderType, IMessageQueueProvider>();

        private InstalledMessageQueueProviders()
        {
        }

        public static InstalledMessageQueueProviders Instance
        {
            get
            {
                if (_Instance == null)
                {
                    lock (typeof(InstalledMessageQueueProviders))
                    {
                        if (_Instance == null)
                        {
                            _Instance = new InstalledMessageQueueProviders();
                        }
                    }
                }
                return _Instance;
            }
        }

        /// <summary>
        /// A type that was never registered raises a TransferException naming that type instead of
        /// a KeyNotFoundException.
        /// </summary>
        public IMessageQueueProvider this[MessageQueueProviderType providerType]
        {
            get
            {
                if (_InstalledProviders.ContainsKey(providerType))
                    return _InstalledProviders[providerType];

                throw new TransferException(string.Format(Localizable.Messages.ProviderTypeP0IsUnknownOrNotInstalled.Text, providerType));
            }
        }

        /// <summary>
        /// Returns a new array, so changing it does not change the registry.
        /// </summary>
        public IMessageQueueProvider[] GetInstalledProviders()
        {
            var providers = new List<IMessageQueueProvider>();

            foreach (var item in _InstalledProviders.Values)
                providers.Add(item);

            return providers.ToArray();
        }

        /// <summary>
        /// Registering a type again replaces the earlier provider.
        /// </summary>
        public void AddProvider(IMessageQueueProvider provider, MessageQueueProviderType providerType)
        {
            _InstalledProviders[providerType] = provider;
        }
        public void AddProviders()
        {
        }
    }
}
