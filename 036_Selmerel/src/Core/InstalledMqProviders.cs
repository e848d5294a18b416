/*
 * Keeps one process-wide registry that maps each message queue provider type to its provider
 * object. The first read of Instance builds it under a lock, and construction registers the MSMQ
 * provider; the indexer then serves lookups, and AddProvider can register more providers or
 * replace one.
 */
using Selmerel.Localization;

namespace Selmerel.Core
{
    public class InstalledMqProviders
    {
        private static InstalledMqProviders? _Instance;
        private readonly Dictionary<MessageQueueProviderType, IMqProvider> _InstalledProviders = new();

        private InstalledMqProviders()
        {
            AddProviders();
        }

        // Property to get the single instance of the singleton
        public static InstalledMqProviders Instance
        {
            get
            {
                if (_Instance == null)
                {
                    // The lock is taken on the type object itself, and the inner null-coalescing
                    // assignment stops a thread that waited on the lock from building a second
                    // registry.
                    lock (typeof(InstalledMqProviders))
                    {
                        // Double-check locking pattern ensures thread safety when instance is created
                        _Instance ??= new InstalledMqProviders();
                    }
                }

                return _Instance;
            }
        }

        public IMqProvider this[MessageQueueProviderType providerType]
        {
            get
            {
                if (_InstalledProviders.ContainsKey(providerType))
                {
                    return _InstalledProviders[providerType];
                }

                // An unregistered type raises an error instead of returning null; the message is
                // formatted with the type as its only argument.
                throw new CPException(string.Format(Localizable.Messages.ProviderTypeP0IsUnknownOrNotInstalled.Text, providerType));
            }
        }

        public void AddProviders()
        {
            AddProvider(new MsmqMqProvider(), MessageQueueProviderType.MSMQ);
        }

        /// <summary>
        /// Returns a new array, so a caller that changes it does not change the registry.
        /// </summary>
        public IMqProvider[] GetInstalledProviders()
        {
            List<IMqProvider> providers = new();
            foreach (var provider in _InstalledProviders.Values)
            {
                providers.Add(provider);
            }

            return providers.ToArray();
        }

        public void AddProvider(IMqProvider provider, MessageQueueProviderType providerType)
        {
            // Uses indexer assignment, so registering the same type twice keeps only the later
            // provider instead of throwing.
            _InstalledProviders[providerType] = provider;
        }
    }
}
