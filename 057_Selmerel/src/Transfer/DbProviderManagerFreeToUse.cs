using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Selmerel.Core;
using Selmerel.Licensing;

namespace Selmerel.Transfer;

/// <summary>
/// Represents an implementation of IDbProviderManager interface, aiming to manage database providers while bypassing license-based constraints for a specific set of providers.
/// This class extends the DbProviderManager to provide additional functionality allowing free usage of certain data providers without license restrictions.
/// </summary>
public class DbProviderManagerFreeToUse : DbProviderManager
{
    private static readonly ILicenseManager? _LicenseManager = new LicenseManagerNetCore();

    protected override ILicenseManager? LicenseManager => _LicenseManager;

    /// <summary>
    /// These providers skip the licence check entirely.
    /// </summary>
    private static readonly List<DataProviderType?> FreeToUseProviders =
        [
            DataProviderType.Repository,
            DataProviderType.Sqlite,
            DataProviderType.Salesforce,
            DataProviderType.Csv
        ];

    public override bool IsProviderLicensed(string providerType)
    { 
        // The name must match an enum member name; anything that does not parse yields null and
        // falls through to the normal licence check.
        if (FreeToUseProviders.Contains(GetProviderEnumForDescription(providerType)))
            return true;

        return base.IsProviderLicensed(providerType);
    }

    protected override DbProviderManagerLoader CreateDbProviderLoader() => new DbProviderManagerLoaderServer();

    /// <summary>
    /// All runtime infos are server-side here, whatever the provider's remotable flag.
    /// </summary>
    internal override DbProviderRuntimeInfo CreateRuntimeInfo(DbProviderInfo info) => new DbProviderRuntimeInfoServer(info);

    private static DataProviderType? GetProviderEnumForDescription([DisallowNull] string providerType)
    {
        if (Enum.TryParse(providerType, out DataProviderType result))
        {
            return result;
        }
        return null;
    }
}
