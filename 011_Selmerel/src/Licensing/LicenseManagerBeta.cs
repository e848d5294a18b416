using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts.Licensing;
using Selmerel.Packaging;
using Selmerel.Packaging.PriceMatrixPackages;

namespace Selmerel.Licensing
{
    
    /// <summary>
    /// License manager for beta builds. Most members return fixed values. ValidateLicense picks the
    /// beta package before BetaEndDate and "Standard" trial values on or after it.
    /// </summary>
    public class LicenseManagerBeta : ILicenseManager 
    {
        public bool IsLicenseManagerSet => true;

        public string SerialNumber => "";

        public bool AllowClientPreview { get; set; }

        public bool SingleJobServer => false;

        /// <summary>
        /// No AI token limit: 0 means unlimited.
        /// </summary>
        public long AiTokenLimitPerMonth => 0;

        public bool AllowBetaFeatures => true;


        public bool AllowEmbeddedServer
        {
            get
            {
                // Checking if license features need to be overridden for testing
                if (PackagePickerDefault != null)
                {
                    if (AllowLicensePicker)
                    {
                        return PackagePickerDefault.EnabledEmbeddedServer;
                    }
                }

                if (JaldaLinContext.IsDebug)
                {
                    return true;
                }

                return false;
            }
        }

        private bool _AllowLicensePicker;
        public bool AllowLicensePicker
        {
            get
            {
                return _AllowLicensePicker;
            }
            set
            {
                _AllowLicensePicker = value;
            }
        }


        /// <summary>
        /// Builds a new object on every read. PackageName is read through the global license
        /// manager, which may be a different instance from this one.
        /// </summary>
        public LicenseInfo2 CurrentLicensingInfo => new LicenseInfo2
        {
            ExpirationDate = ExpirationDate, 
            LicenseFileVersion = LicenseFileVersion,
            PackageName = JaldaLinContext.Client.LicenseManager.CurrentPackage.PackageName,
            IsActivated = IsActivated, 
            CPULimit = int.MaxValue
        };

        /// if it has features then base controls the functinality.
        /// HasFeatures is set to true for any thing that use the based behavior so it doesn't have to be set
        /// It must be set to false in client license to break the waterfall    
        public bool HasFeatures => true;


        private bool _IsActivated;
        /// <summary>
        /// is True for any license that does not turn on the watermark.
        /// True for all production
        /// True for Standard registered.
        /// True for Standard active.
        /// False for nfr, trial and "Not registered".
        /// </summary>
        public bool IsActivated => _IsActivated;


        public bool _IsDevModeEnabled;
        /// <summary>
        /// Its difficult to turn the dev mode off once you entered the mode
        /// so this makes it easier to turn off the dev mode settings permanently
        /// </summary>

        public bool IsDevModeEnabled => _IsDevModeEnabled;

        /// <summary>
        /// If Extend returns with anu status extension licenses will write into the hidden directory.
        /// </summary>
        public bool IsLegacyLicense => true;

        /// <summary>
        /// Applies to explicit Non-Production keys.
        /// No effect on Enterprise.
        /// Support for trial has been deprecated awaiting updating into Enterprise.
        /// </summary>
        public bool IsNonProduction => false;

        public bool IsOem => false;

        private bool _IsTrial;
        /// <summary>
        /// with the new trial based packages there is now a way to distinguish trial.
        /// if you call license status the result may be different than one would expect here
        /// because we changed the way of returning trial status for client licenses
        /// </summary>
        public bool IsTrial => _IsTrial;

        public int LicenseFileVersion => 0;

        /// <summary>
        /// Limits server to 3 jobs in the queue
        /// </summary>
        public bool LimitDevServer => false;

        /// <summary>
        /// Fixed record limit for this manager.
        /// </summary>
        public int MaxNumberOfRecordsAllowed => 300;

        public int MaxConcurrentJobs => int.MaxValue;

        public int MaxDeployedJobs => int.MaxValue;

        private bool _OverrideSystemTime;
        public bool OverrideSystemTime
        {
            get
            {
                return _OverrideSystemTime;
            }
            set
            {
                _OverrideSystemTime = value;
            }
        }

        /// <summary>
        /// should always be set to default on apps start. if undefined all packages allowed
        /// </summary>
        public PackageInfo PackagePickerDefault { get; set; }

        public bool SmallBusinessEdition => false;

        public bool StateChanged => false;

        private LicenseStatus _Status = LicenseStatus.Unrestricted;
        public LicenseStatus Status => _Status;

        /// <summary>
        /// Defaults to the beta end date. The setter allows it to be moved for testing.
        /// </summary>
        public DateTime ExpirationDate { get; set; } = Beta.BetaEndDate;
        /// <summary>
        /// Overwritten by ValidateLicense before SetPackage runs.
        /// </summary>
        public string PackageName { get; set; } = "Experimental";

        public DateTime SystemTimeOvveride { get; set; }

        public string UsageId => "";

        public string UsageId2 => "";

        private IPackage _CurrentPackage;
        public IPackage CurrentPackage
        {
            get
            {
                // Built lazily on first read through the global license manager's factory, not
                // this instance's.
                return _CurrentPackage ?? (_CurrentPackage = GetPackage());
            }
            set => _CurrentPackage = value;
        }

        private IPackage GetPackage()
        {
            return new PackageFactory(JaldaLinContext.Client.LicenseManager).GetPackage();
        }

        private bool _IsInitialized;
        public bool IsInitialized => _IsInitialized;

        public bool DeactivateLicense()
        {
            return true;
        }

        public bool ActivateLicense(string key)
        {
            return true;
        }

        public bool ExtendLicense()
        {
            return true;
        }

        public bool ExtendLicenseFeatures() 
        {
            return true;
        }

        /// <summary>
        /// A fresh list on each call. Items compared by reference will not match across calls.
        /// </summary>
        public IEnumerable<IPackage> GetPackageList()
        {
            var packages = new List<IPackage>
            {
                new PackageExperimental(), 
                new PackageLorlaviaBeta(),
                new PackageLorlaviaDataIntegratorEdition(),
                new PackageLorlaviaDataWarehousingEdition(),
                new PackageLorlaviaEdiEdition(),
                new PackageLorlaviaReportMinerEdition()
            };

            return packages;
        }

        /// <summary>
        /// All arguments are ignored. The state depends only on the clock and ExpirationDate.
        /// </summary>
        public void Initialize(string productName, string version, string licenseFilePath, string licenseActivationFilePath)
        {
            ValidateLicense();
            _IsInitialized = true;
        }

        /// <summary>
        /// The persister is not used. The state depends only on the clock and ExpirationDate.
        /// </summary>
        public void Initialize(string productName, string version, ILicensePersister licensePersister)
        {
            ValidateLicense();
            _IsInitialized = true;
        }

        public void InitializeClientLicense(License license, string licenseActivationTrackerFileClientPath = null)
        {
            _IsInitialized = true;
        }

        public bool IsClientActivated => true;

        public bool IsFeatureEnabled(string featureName)
        {
            // Case-insensitive lookup. Beta.Features starts empty, so this returns false unless
            // something adds entries to it.
            return Beta.Features.Contains(featureName, JaldaLinContext.CaseInsensitiveComparer);
        }

        public bool HasCustomFeatures()
        {
            return Beta.Features.Count > 0;
        }

        public bool IsSoftExpired()
        {
            return false;
        }

        public bool ReShowRegistration()
        {
            return true;
        }

        public void SetNewUsageId(string newUsageId)
        {

        }

        /// <summary>
        /// Also updates the global manager's PackageName. When this instance is not the global one,
        /// both are changed.
        /// </summary>
        public void SetPackage(string packageName)
        {
            PackageName = packageName;
            CurrentPackage = new PackageFactory(this).GetPackageByName(packageName);
            JaldaLinContext.Client.LicenseManager.PackageName = CurrentPackage.PackageName;
        }

        public bool SetKey(string key)
        {
            return false;
        }

        public void ShowRegistrationScreen()
        {

        }

        /// <summary>
        /// The comparison is made against local time. At the exact expiration moment, the trial
        /// values apply.
        /// </summary>
        public void ValidateLicense()
        {
            var now = DateTime.Now;

            if (now >= ExpirationDate)
            {
                SetLicenseValuesTrial();
            }
            else
            {
                SetLicenseValuesBeta();
            }

            // Must run after either branch, since each one sets PackageName.
            SetPackage(PackageName);
        }

        private void SetLicenseValuesTrial()
        {
            _IsTrial = true;
            _IsActivated = false;
            _Status = LicenseStatus.RestrictedTrial;
            PackageName = "Standard";
        }

        private void SetLicenseValuesBeta()
        {
            _IsTrial = false;
            _IsActivated = true;
            _Status = LicenseStatus.Unrestricted;
            PackageName = "Enterprise Beta";
        }

        public bool RegisterOnline(LicenseKeyRegistrationModel registration)
        {
            return true;
        }

        public void Register(LicenseKeyRegistrationModel key)
        {

        }

        public int GetClientLimit()
        {
            return int.MaxValue;
        }

        public void AddLogin(string userName)
        {

        }

        public void RemoveLogin(string userName)
        {

        }

        public void ActivateClientOnline()
        {

        }

        public void DeactivateClient()
        {

        }

        public string GetClientActivationHashCode()
        {
           return "";
        }

        public bool ActivateClientActivationCode(string code)
        {
            return true;
        }

        public void ActivateClientNoOrg()
        {

        }
    }

    /// <summary>
    /// Holds the fixed beta end date and a lazily created feature list.
    /// </summary>
    internal static class Beta
    {
        internal static DateTime BetaEndDate => new DateTime(2019, 9, 1);

        private static List<string> _Features;

        /// <summary>
        /// Created on first access. This is not thread-safe, so concurrent first reads may each
        /// create a list.
        /// </summary>
        internal static List<string> Features
        {
            get
            {
                if (_Features == null)
                {
                    CreateFeatureList();
                }

                return _Features;
            }
        }

        internal static void CreateFeatureList()
        {
            _Features = new List<string>();
        }
    }

}
