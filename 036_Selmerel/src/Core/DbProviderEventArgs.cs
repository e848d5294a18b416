/*
 * Event data holding a provider type, fixed at construction, and a provider instance that can
 * still be replaced afterwards.
 */
using System;

namespace Selmerel.Core
{
    public class DbProviderEventArgs : EventArgs
    {
        public DbProviderEventArgs(DataProviderType providerType, IDbProvider provider)
        {
            this.ProviderType = providerType;
            this.Provider = provider;
        }

        public DataProviderType ProviderType { get; }
        public IDbProvider Provider { get; set; }
    }
}
