/*
 * Implements ILicenseManager with no license behind it. IsLicenseManagerSet is always false, and
 * each get-only property returns its type's default value; the settable ones do too until
 * assigned. CurrentPackage is the exception and starts as a NullPackage. Every method throws
 * NullMultiTenantLicenseManagerException, including plain queries such as IsFeatureEnabled and
 * GetClientLimit, so callers must check IsLicenseManagerSet before calling any method.
 */
using System;
using System.Collections.Generic;
using Selmerel.DataContracts.Licensing;
using static Selmerel.Localization.Localizable;
using Selmerel.Packaging;

namespace Selmerel.Core;

public class NullMultiTenantLicenseManager : ILicenseManager
{
    /// <summary>
    /// Always false, so callers can detect this implementation before reaching a method that
    /// throws.
    /// </summary>
    public bool IsLicenseManagerSet => false;
    // Properties
    public string SerialNumber { get; }
    public bool AllowBetaFeatures { get; }
    public bool AllowEmbeddedServer { get; }
    public bool AllowClientPreview { get; set; }
    public bool AllowLicensePicker { get; set; }
    public LicenseInfo2 CurrentLicensingInfo { get; }
    public bool HasFeatures { get; }
    public bool IsActivated { get; }
    public bool IsDevModeEnabled { get; }
    public bool IsLegacyLicense { get; }
    public bool IsNonProduction { get; }
    public bool IsOem { get; }
    public bool IsTrial { get; }
    public int LicenseFileVersion { get; }
    public bool LimitDevServer { get; }
    public bool SingleJobServer { get; }
    /// <summary>
    /// No initializer, so this is 0, as are MaxConcurrentJobs, MaxDeployedJobs and
    /// LicenseFileVersion.
    /// </summary>
    public int MaxNumberOfRecordsAllowed { get; }
    public long AiTokenLimitPerMonth { get; }
    public bool OverrideSystemTime { get; set; }
    public string PackageName { get; set; }
    public PackageInfo PackagePickerDefault { get; set; }
    public bool SmallBusinessEdition { get; }
    public bool StateChanged { get; }
    /// <summary>
    /// Holds the enum's zero value, because nothing ever assigns it.
    /// </summary>
    public LicenseStatus Status { get; }
    /// <summary>
    /// Defaults to DateTime.MinValue until set, and nothing in this class reads it.
    /// </summary>
    public DateTime SystemTimeOvveride { get; set; }
    public string UsageId { get; }
    public int MaxConcurrentJobs { get; }
    public int MaxDeployedJobs { get; }
    public bool IsInitialized { get; }
    /// <summary>
    /// The only initialized member, so CurrentPackage returns an object whose licensing checks all
    /// return false, not null.
    /// </summary>
    public IPackage CurrentPackage { get; set; } = new NullPackage();
    public bool IsClientActivated { get; }

    // Methods
    public bool ActivateLicense(string key)
    {
        // Throws instead of returning false, so a caller cannot mistake the result for a failed
        // activation.
        throw new NullMultiTenantLicenseManagerException();
    }

    public bool DeactivateLicense()
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public bool ExtendLicense()
    {  throw new NullMultiTenantLicenseManagerException();}

    public bool ExtendLicenseFeatures()
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public void Initialize(string productName, string version, ILicensePersister licensePersister)
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public void InitializeClientLicense(License licenseInfo, string licenseActivationTrackerFileClientPath = null)
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public void ActivateClientOnline()
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public void DeactivateClient()
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public string GetClientActivationHashCode()
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public bool ActivateClientActivationCode(string code)
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public void ActivateClientNoOrg()
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public void SetNewUsageId(string newUsageId)
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public void ValidateLicense()
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public bool IsFeatureEnabled(string featureName)
    {
        // Feature checks throw too, so no code path may ask this manager about features.
        throw new NullMultiTenantLicenseManagerException();
    }

    public bool HasCustomFeatures()
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public void SetPackage(string packageName)
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public void Register(LicenseKeyRegistrationModel key)
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public IEnumerable<IPackage> GetPackageList()
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public int GetClientLimit()
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public bool RegisterOnline(LicenseKeyRegistrationModel registration)
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public void AddLogin(string userName)
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public void RemoveLogin(string userName)
    {
        throw new NullMultiTenantLicenseManagerException();
    }

    public bool IsSoftExpired()
    {
        throw new NullMultiTenantLicenseManagerException();
    }
}

public class NullMultiTenantLicenseManagerException : Exception
{
    /// <summary>
    /// The message comes from the localized Messages resource.
    /// </summary>
    public NullMultiTenantLicenseManagerException() : base(Messages.NullMultiTenantLicenseManagerExceptionMessage.Text)
    {}
}
