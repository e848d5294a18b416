/*
 * Lazily loads the process-wide provider-info dictionary on first read, using the server or client
 * loader depending on JaldaLinContext.IsServer. The setter replaces the dictionary outright, so
 * the next read returns the assigned one without loading.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer;

public static class DbProviderInfoSupplier
{
    private static Dictionary<string, DbProviderInfo>? _providerInfos;
    public static Dictionary<string, DbProviderInfo> ProviderInfos
    {
        get
        {
            if (_providerInfos == null)
            {
                lock (Lock)
                {
                    Load();
                }
            }

            return _providerInfos;
        }
        set => _providerInfos = value;
    }

    static readonly object Lock = new object();

    private static void Load()
    {
        DbProviderManagerLoader loader = JaldaLinContext.IsServer ? new DbProviderManagerLoaderServer() : new DbProviderManagerLoaderClient();

        _providerInfos = loader.LoadProviderInfos();
    }
}
