/*
 * Gives derived tests a database provider of a chosen type, resolved through a newly installed
 * shared provider manager.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow.Tests;

public abstract class DbTester
{
    public IDbProvider Provider { get; }

    protected DbTester(DataProviderType providerType)
    {
        JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();
        Provider = JaldaLinContext.DbProvidersFreeToUse.GetDbProvider(providerType);
    }
}
