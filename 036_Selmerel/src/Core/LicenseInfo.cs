using System;

namespace Selmerel.Core;

/// <summary>
/// The licence of a server as its info page shows it: to whom it is licensed, its key, limits,
/// dates and the restriction text of trial, non-production and OEM licences.
/// </summary>
[Serializable]
public class LicenseInfo
{
    public string LicensedToPerson { get; set; }

    public string LicensedToCompany { get; set; }

    public string LicenseKey { get; set; }

    public int LicenseFileVersion { get; set; }

    public string PackageName { get; set; }

    /// <summary>
    /// CPUs the licence allows; int.MaxValue means no restriction.
    /// </summary>
    public int LicensedCPUs { get; set; }

    public DateTime ExpirationDate { get; set; }

    public DateTime GracePeriod { get; set; }

    public DateTime TrialPeriod { get; set; }

    public DateTime ExpirationGracePeriod { get; set; }

    public string TrialRestriction { get; set; }

    public bool IsNonProduction { get; set; }

    public bool IsOem { get; set; }
}
