using Selmerel.DataContracts.Licensing;
using Selmerel.Packaging;

namespace Selmerel.Core;

public interface ILicenseManager
{
    /// <summary>
    /// Explicit public modifier is equivalent to the default for interface members.
    /// </summary>
    public bool IsLicenseManagerSet { get; }

    string SerialNumber { get; }
    bool IsNonProduction { get; }
    bool AllowBetaFeatures { get; }
    bool AllowEmbeddedServer { get; }
    bool AllowClientPreview { get; set; }
    bool AllowLicensePicker { get; set; }
    LicenseInfo2 CurrentLicensingInfo { get; }

    /// <summary>
    /// Flag indicating if client license has multiple features.
    /// </summary>
    bool HasFeatures { get; }

    bool IsActivated { get; }
    bool IsDevModeEnabled { get; }
    bool IsLegacyLicense { get; }
    bool IsOem { get; }

    bool IsTrial { get; }
    int LicenseFileVersion { get; }
    bool LimitDevServer { get; }
    bool SingleJobServer { get; }
    int MaxNumberOfRecordsAllowed { get; }

    /// <summary>
    /// Maximum AI tokens allowed per calendar month per tenant (0 = unlimited)
    /// </summary>
    long AiTokenLimitPerMonth { get; }

    /// <summary>
    /// This setting turns off the expiration date check and returns SystemTIme
    /// </summary>
    bool OverrideSystemTime { get; set; }

    string PackageName { get; set; }
    PackageInfo PackagePickerDefault { get; set; }
    bool SmallBusinessEdition { get; }
    bool StateChanged { get; }
    LicenseStatus Status { get; }

    /// <summary>
    /// Overridden system time, set to yesterday
    /// </summary>
    DateTime SystemTimeOvveride { get; set; }

    string UsageId { get; }

    /// <summary>
    /// Maximum number of concurrent jobs
    /// </summary>
    int MaxConcurrentJobs { get; }

    /// <summary>
    /// Maximum number of deployed jobs
    /// </summary>
    int MaxDeployedJobs { get; }

    IPackage CurrentPackage { get; set; }
    bool IsInitialized { get; }
    bool IsClientActivated { get; }
    /// <summary>
    /// Returns whether activation succeeded rather than throwing, so callers must check the result.
    /// </summary>
    bool ActivateLicense(string key);

    bool DeactivateLicense();
    bool ExtendLicense();
    bool ExtendLicenseFeatures();

    /// <summary>
    /// Initializes the whole license manager infrastructure
    /// </summary>
    void Initialize(string productName, string version, ILicensePersister licensePersister);

    /// <summary>
    /// Initializes the client license manager
    /// </summary>
    void InitializeClientLicense(License licenseInfo, string licenseActivationTrackerFileClientPath = null);

    void ActivateClientOnline();
    void DeactivateClient();

    string GetClientActivationHashCode();

    bool ActivateClientActivationCode(string code);

    void ActivateClientNoOrg();

    void SetNewUsageId(string newUsageId);

    void ValidateLicense();

    bool IsFeatureEnabled(string featureName);

    bool HasCustomFeatures();

    void SetPackage(string packageName);

    void Register(LicenseKeyRegistrationModel key);

    IEnumerable<IPackage> GetPackageList();

    int GetClientLimit();

    bool RegisterOnline(LicenseKeyRegistrationModel registration);

    void AddLogin(string userName);
    void RemoveLogin(string userName);
    /// <summary>
    /// Soft expiry is reported apart from Status, so callers check both.
    /// </summary>
    bool IsSoftExpired();
}
