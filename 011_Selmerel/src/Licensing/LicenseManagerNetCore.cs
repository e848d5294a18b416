/*
 * Manages the product's licence: loads a licence and an activation tracker, decides a
 * LicenseStatus and package from them, and derives tier limits, trial caps and feature flags. One
 * of the Initialize overloads or InitializeClientLicense must run first, because nearly every
 * member reads the loaded licence file. ValidateLicense is the hub: it sets Status and PackageName
 * and, through SetPackage, the current package, and Register reruns it after a new key.
 * Registration, activation and renewal change the licence file and call the licence server through
 * LicenseClient, while a separate client tracker keeps per-serial activations of client
 * installations. Date checks read Now, which an override can move forward.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts.Licensing;
using Selmerel.Licensing.NetCore;
using Selmerel.Packaging;
using Selmerel.Packaging.PriceMatrixPackages;
using Selmerel.Sdk;

namespace Selmerel.Licensing
{
    public class LicenseManagerNetCore : ILicenseManager
    {
        public const float TRIAL_DAYS = 14.0f;
        /// <summary>
        /// Days an unactivated key stays usable after registration; SetUnactivatedGracePeriod caps
        /// this at the key's expiration date.
        /// </summary>
        public const float GRACE_PERIOD_DAYS = 14.0f;

        private LicenseFile _LicenseFile;
        /// <summary>
        /// Records keys with the time Register added them; Register reads a date back for the key
        /// and passes it to SetKey as the expiration date.
        /// </summary>
        private LicenseActivationTracker _LicenseActivationTracker;
        /// <summary>
        /// Per-serial client activations; only InitializeClientLicense with a tracker path sets it,
        /// and IsClientActivated and the client activation methods need it set first.
        /// </summary>
        private LicenseActivationTrackerClient _LicenseActivationTrackerClient;
        private LicenseCheckStatus CheckStatus = LicenseCheckStatus.Unknown;

        /// <summary>
        /// Lets callers force the licence picker on; see AllowLicensePicker.
        /// </summary>
        private bool _AllowLicensePicker;
        private bool _OverrideSystemTime;
        private readonly string _Name;

        public LicenseManagerNetCore()
        {
        }

        /// <summary>
        /// A manager for the named server; when its licence is kept in the tenant database, the
        /// activation tracker is kept on the tenant row of that name.
        /// </summary>
        public LicenseManagerNetCore(string name)
        {
            _Name = name;
        }

        public bool IsLicenseManagerSet => true;

        public bool AllowClientPreview { get; set; }

        public bool SingleJobServer { get; set; }

        /// <summary>
        /// The licence carries no AI token limit, so this is 0, which means unlimited.
        /// </summary>
        public long AiTokenLimitPerMonth => 0;

        /// <summary>
        /// Reads straight through to the licence key, so it throws if called before a licence is
        /// loaded.
        /// </summary>
        public string SerialNumber => _LicenseFile.License.Key;

        public bool AllowBetaFeatures => _LicenseFile.IsSettingsEnabled(LicenseFileSetting.AllowBetaFeatures);

        public bool AllowEmbeddedServer { get
            {
                // Only a picker default with the picker allowed decides this; in every other case
                // the embedded server follows the debug flag.
                if (PackagePickerDefault != null)
                {
                    if (AllowLicensePicker)
                    {
                        return PackagePickerDefault.EnabledEmbeddedServer;
                    }
                }

                return JaldaLinContext.IsDebug;
            }
        }

        public bool AllowLicensePicker
        {
            get
            {
                // A true from the setter wins; setting false falls back to the licence file
                // setting rather than turning the picker off.
                if (_AllowLicensePicker)
                    return true;

                return _LicenseFile.IsSettingsEnabled(LicenseFileSetting.AllowLicensePicker);
            }
            set
            {
                _AllowLicensePicker = value;
            }
        }

        public LicenseInfo2 CurrentLicensingInfo
        {
            get
            {
                // Null until Initialize or InitializeClientLicense has created the licence file.
                if (_LicenseFile == null)
                {
                    return null;
                }

                // CurrentPackage is normally already set by ValidateLicense through SetPackage;
                // otherwise reading it here runs GetPackage.
                var result = new LicenseInfo2
                {
                    License = _LicenseFile.License,
                    LicensedToPerson = _LicenseFile.License.Username,
                    LIcensedToCompany = _LicenseFile.License.Organization,
                    LicenseKey = SerialNumber,
                    LicenseFileVersion = LicenseFileVersion,
                    PackageName = CurrentPackage.PackageName,
                    RecordCountLimit = MaxNumberOfRecordsAllowed
                };

                if (Status == LicenseStatus.Expired)
                {
                    result.IsExpired = true;
                }

                // An expiring licence reports only IsExpiring and skips the trial and production
                // flags below.
                if (CheckStatus == LicenseCheckStatus.Expiring)
                {
                    result.IsExpiring = true;
                }
                else if (IsTrial)
                {
                    result.IsTrial = true;
                    if (Status == LicenseStatus.UnrestrictedTrial)
                    {
                        result.IsFullTrial = true;
                    }
                    else if (Status == LicenseStatus.RestrictedTrial)
                    {
                        // A restricted trial gets the 300-record cap for both records and
                        // transfers.
                        result.RecordCountLimit = MaxNumberOfRecordsAllowed;
                        result.TransferCountLimit = MaxNumberOfRecordsAllowed;
                    }
                }
                else // is not trial
                {
                    result.IsProduction = true;
                    // -1 leaves the transfer limit unset; a Student tier returns 300 here and so
                    // caps both.
                    if (MaxNumberOfRecordsAllowed != -1)
                    {
                        result.RecordCountLimit = MaxNumberOfRecordsAllowed;
                        result.TransferCountLimit = MaxNumberOfRecordsAllowed;
                    }
                }

                result.IsNonprodLicense = IsNonProduction;

                if (IsOem)
                {
                    result.IsOemLicense = IsOem;
                    result.RestrictionText = String.Format("This product is to be used in conjunction with {0} products only.",
                        "Selmerel Software");
                }

                result.AllowEmbeddedServer = AllowEmbeddedServer;

                if (IsActivated)
                {
                    result.IsActivated = true;
                }
                else
                {
                    result.IsActivated = false;
                }

                // The dates are copied as stored; unset trial and grace dates stay
                // DateTime.MinValue.
                result.ExpirationDate = _LicenseFile.License.ExpirationDate;
                result.TrialPeriod = _LicenseFile.License.TrialPeriod;
                result.GracePeriod = _LicenseFile.License.GracePeriod;
                result.CPULimit = MaxCpuLimit;
                result.Tier = Tier;
                result.MaxConcurrentJobs = MaxConcurrentJobs;
                result.MaxDeployedJobs = MaxDeployedJobs;
                result.MachineName = _LicenseFile.License.MachineName;
                result.ClientLimit = _LicenseFile.License.ClientLimit;
                result.Settings = _LicenseFile.License.Settings;
                result.Features = _LicenseFile.License.GetFeatures();

                return result;
            }
        }

        public bool HasFeatures => true;

        public bool IsActivated => _LicenseFile.License.IsActivated;

        public bool IsDevModeEnabled => _LicenseFile.IsSettingsEnabled(LicenseFileSetting.IsDevModeEnabled);

        public bool IsLegacyLicense => false;

        public bool IsNonProduction => _LicenseFile.IsSettingsEnabled(LicenseFileSetting.IsNonProduction);

        public bool IsOem => _LicenseFile.IsSettingsEnabled(LicenseFileSetting.IsOem);

        /// <summary>
        /// The unrestricted trial status counts as a full trial; it is set for licenses with the standard package
        /// setting.
        /// </summary>
        public bool IsTrial => Status == LicenseStatus.RestrictedTrial || Status == LicenseStatus.UnrestrictedTrial;

        public int LicenseFileVersion => 0;

        public bool LimitDevServer => false;

        public int MaxNumberOfRecordsAllowed
        {
            get
            {
                // Restricted trials and the Student tier are capped at 300 records; every other
                // case returns -1, which CurrentLicensingInfo treats as no record limit.
                if (Status == LicenseStatus.RestrictedTrial)
                {
                    return 300;
                }
                else
                {
                    if (Tier == "Student")
                    {
                        return 300;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
        }


        public string Tier
        {
            get
            {
                string result;
                // Maps the licence's tier constant to a display name; any value not listed also
                // becomes Enterprise.
                switch (_LicenseFile.License.Tier)
                {
                    case LicConstants.CStudent:
                        result = "Student";
                        break;
                    case LicConstants.CStarter:
                        result = "Starter";
                        break;
                    case LicConstants.CStandard:
                        result = "Standard";
                        break;
                    case LicConstants.CPremium:
                        result = "Premium";
                        break;
                    case LicConstants.LorlaVia:
                        result = "Enterprise";
                        break;
                    default:
                        result = "Enterprise";
                        break;
                }

                return result;
            }
        }

        public int MaxConcurrentJobs
        {
            get
            {
                // Limits key off the Tier name, so Premium and Enterprise fall to the default of
                // int.MaxValue; a Standard licence, for example, gets 5 concurrent jobs.
                switch (Tier)
                {
                    case "Student":
                        return 2;
                    case "Starter":
                        return 2;
                    case "Standard":
                        return 5;
                    default:
                        return int.MaxValue;
                }
            }
        }

        public int MaxDeployedJobs
        {
            get
            {
                // Standard allows 25 deployed jobs, Starter 10 and Student 5; higher tiers get
                // int.MaxValue.
                switch (Tier)
                {
                    case "Student":
                        return 5;
                    case "Starter":
                        return 10;
                    case "Standard":
                        return 25;
                    default:
                        return int.MaxValue;
                }
            }
        }

        public int MaxCpuLimit
        {
            get
            {
                // Student and Enterprise get no CPU cap (int.MaxValue), while Starter and Standard
                // share 4 and Premium gets 8.
                switch (Tier)
                {
                    case "Student":
                        return int.MaxValue;
                    case "Starter":
                        return 4;
                    case "Standard":
                        return 4;
                    case "Premium":
                        return 8;
                    default:
                        return int.MaxValue;
                }
            }
        }

        /// <summary>
        /// Starts as Unlicensed and is rewritten by ValidateLicense and SetPackage.
        /// </summary>
        private string _PackageName = "Unlicensed";
        public string PackageName
        {
            get { return _PackageName; }
            set { _PackageName = value; }
        }

        public PackageInfo PackagePickerDefault { get; set; } = null;

        public bool SmallBusinessEdition => false;

        public bool StateChanged => false;

        /// <summary>
        /// NotChecked until ValidateLicense runs; Register and ActivateOnline also set it directly.
        /// </summary>
        public LicenseStatus Status { get; private set; } = LicenseStatus.NotChecked;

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
        /// Defaults to the construction time, so turning OverrideSystemTime on without setting a
        /// value freezes Now at that moment.
        /// </summary>
        DateTime _SystemTimeOverride = DateTime.Now;
        public DateTime SystemTimeOvveride
        {
            get
            {
                return _SystemTimeOverride;
            }
            set
            {
                // A value not later than the current clock is ignored, so the override can only
                // move time forward.
                if (value > DateTime.Now)
                    _SystemTimeOverride = value;
            }
        }

        public DateTime Now
        {
            get
            {
                DateTime result = DateTime.Now;
                // IsExpired, ValidateLicense and the grace period all read time here, so the
                // override shifts them together.
                if (OverrideSystemTime)
                {
                    result = SystemTimeOvveride;
                }

                return result;
            }
        }

        public string UsageId => "";
        public string UsageId2 => "";

        private IPackage _CurrentPackage = null;

        public IPackage CurrentPackage
        {
            get
            {
                // Resolved lazily once; SetPackage replaces it directly.
                return _CurrentPackage ?? (_CurrentPackage = GetPackage());
            }
            set { _CurrentPackage = value; }
        }


        private IPackage GetPackage()
        {
			// Evaluated for every product type, so the client activation tracker must be loaded
			// before this runs.
			bool isActivated = IsClientActivated;

            // A non-Desktop product whose client isn't activated gets the UnactivatedClient
            // package; otherwise the factory picks one from the global client's licence manager.
            if (JaldaLinContext.ProductType != ProductType.Desktop && !isActivated)
            {
                return new PackageFactory().GetPackageByName("UnactivatedClient");
            }
            else
            {
                var packageResult = new PackageFactory(JaldaLinContext.Client.LicenseManager).GetPackage();
                return packageResult;
            }
        }


        private static string LicenseFileDirectory
        {
            get { return Common.GetCommonInitDirectory(); }
        }

		/// <summary>
		/// serial.txt lives in the common init directory; ImportSerialNumberFromFile reads it.
		/// </summary>
		private static string SerialFilePath => Path.Combine(LicenseFileDirectory, "serial.txt");

		private string SerialNumberFromFile { get; set; } = null;

		public bool IsInitialized { get; set; } = false;

        public bool DeactivateLicense()
        {
                // An unactivated key is only cleared locally; no server call is made.
                if (!IsActivated)
                {
                    _LicenseFile.ClearKey();
                    return true;
                }

                // Keys activated by code or marked offline are also released locally without
                // contacting the server.
                if (!string.IsNullOrEmpty(_LicenseFile.License.ActivationCode) || (_LicenseFile.IsSettingsEnabled(LicenseFileSetting.IsOfflineKey)) )
                {
                    _LicenseFile.ClearKey();
                    return true;
                }

                try
                {
                    var proxy = new LicenseClient();
                    if (proxy.Deactivate(_LicenseFile.License))
                    {
                        _LicenseFile.ClearKey();
                        return true;
                    }
                    _LicenseFile.ClearKey();
                    return false;
                }
                catch (Exception ex)
                {
                    // The key is cleared before the error is mapped, so the local licence is gone
                    // even when the server call fails; the connectivity check chooses between a
                    // no-connection message and a generic one.
                    _LicenseFile.ClearKey();
                    if (!HttpCallClient.CheckInternetConnectivity(LicenseConstants.LicenseURL))
                    {
                        throw new LicenseException(Localization.Localizable.Strings.LicenseNoInternetConnection, ex);
                    }

                    throw new LicenseException(Localization.Localizable.Strings.DeactivatingError, ex);
                }
        }



        public bool ActivateLicense(string activationCode)
        {
            // if serial number is read only, simply activate the license
            if (_LicenseFile.IsSettingsEnabled(LicenseFileSetting.IsOfflineKey))
            {
                // Offline keys activate locally; Status isn't changed here, since only the online
                // path sets it.
                _LicenseFile.ActivateKey();
                _LicenseFile.Save();
            }
            else if (string.IsNullOrEmpty(activationCode))
            {
                // No code means the server has to confirm the activation.
                ActivateOnline();
            }
            else
            {
                // A code activates without the server; an invalid one throws.
                ActivateActivationCode(activationCode);
            }
            // Failures surface as exceptions, so the result is always true.
            return true;
        }

        private void ActivateOnline()
        {
            try
            {
                var proxy = new LicenseClient();
                var activationResult = proxy.Activate(_LicenseFile.License);
                if (activationResult.IsValid)
                {
                    _LicenseFile.ActivateKey();
                    _LicenseFile.Save();
                    // A confirmed key makes the licence unrestricted at once, without rerunning
                    // ValidateLicense.
                    Status = LicenseStatus.Unrestricted;
                }
                else
                {
                    // A rejected key is cleared, and the server's message is appended to the
                    // error.
                    _LicenseFile.ClearKey();
                    throw new LicenseException(Localization.Localizable.Strings.ActivatingErrorNoContact + " " + activationResult.Message);
                }
            }
            catch (LicenseException licEx)
            {
                // Rethrown so the server-message error above isn't replaced by the generic mapping
                // below.
                throw licEx;
            }
            catch (Exception ex)
            {
                // Other failures are classified by checking whether the licence server is
                // reachable.
                if (!HttpCallClient.CheckInternetConnectivity(LicenseConstants.LicenseURL))
                {
                    throw new LicenseException(Localization.Localizable.Strings.LicenseNoInternetConnection, ex);
                }

                throw new LicenseException(Localization.Localizable.Strings.ActivatingError, ex);
            }
        }

        private void ActivateActivationCode(string activationCode)
        {
            // ActivateOffline checks the code against the licence; only a success is saved.
            if (_LicenseFile.ActivateOffline(activationCode))
            {
                _LicenseFile.Save();
            }
            else
            {
                throw new LicenseException(Localization.Localizable.Strings.ActivatingOfflineError);
            }
        }

        /// <summary>
        /// Update software expiration date from the license server.
        /// </summary>
        /// <returns>true if software expiration date successfully updated or license activated offline</returns>
        public bool ExtendLicense()
        {
            // Code-activated and offline keys aren't renewed from the server and report success.
            if (!string.IsNullOrEmpty(_LicenseFile.License.ActivationCode) || (_LicenseFile.IsSettingsEnabled(LicenseFileSetting.IsOfflineKey)))
                return true;

            try
            {
                var proxy = new LicenseClient();
                var result = proxy.Update(_LicenseFile.License);

                // A null reply counts as a soft failure and leaves the licence untouched.
                if (result == null)
                {
                    return false;
                }

                if (result.IsValid)
                {
                    // A valid reply without a licence keeps the local one and still succeeds.
                    if (result.License != null)
                    {
                        _LicenseFile.License = result.License;
                        _LicenseFile.Save();
                    }

                    return true;
                }
                else
                {
                    // An invalid reply clears the key before throwing with the server's message.
                    _LicenseFile.ClearKey();
                    throw new LicenseException(result.Message);
                }
            }
            catch (LicenseException licEx)
            {
                throw licEx;
            }
            catch (Exception ex)
            {
                if (!HttpCallClient.CheckInternetConnectivity(LicenseConstants.LicenseURL))
                {
                    throw new LicenseException(Localization.Localizable.Strings.LicenseNoInternetConnection, ex);
                }

                throw new LicenseException(Localization.Localizable.Strings.UpdatingError, ex);
            }
        }

        public bool ExtendLicenseFeatures()
        {
            return true;
        }

        public IEnumerable<IPackage> GetPackageList()
        {
            // Order matters: a licence's PackageIndex selects from this list, so 0 is Experimental
            // and 8 the student edition; an index outside 0 to 8 throws
            // ArgumentOutOfRangeException in ValidateLicense.
            return new List<IPackage>()
            {
                new PackageExperimental(),
                new PackageQA(),
                new PackageLorlaviaDataIntegratorEdition(),
                new PackageLorlaviaDataWarehousingEdition(),
                new PackageLorlaviaEdiEdition(),
                new PackageLorlaviaReportMinerEdition(),
                new PackageLorlaviaEnterprise(),
                new PackageReportMinerPersonalEdition(),
                new PackageLorlaviaStudentEdition()
            };
        }

        public void Initialize(string productName, string version, string licenseFilePath, string licenseActivationTrackerFilePath)
        {
            // New objects are created before loading, so a failed load still leaves non-null
            // instances for ValidateLicense.
            _LicenseFile = new LicenseFile();
            _LicenseActivationTracker = new LicenseActivationTracker();
            try
            {
                _LicenseFile.Load(licenseFilePath);
                _LicenseActivationTracker.Load(licenseActivationTrackerFilePath);

                // Runs after both loads, since it reads the key and Register uses the tracker.
                ImportSerialNumberFromFile();
            }
            catch (Exception)
            {

            }

            // Any load or import exception is swallowed, and validation runs on whatever loaded;
            // unlike the persister overload, this one leaves IsInitialized unchanged.
            ValidateLicense();
        }

        /// <summary>
        /// Loads the licence through the persister, which creates and saves a trial licence when it
        /// holds none; later saves of the licence go back through the same persister.
        /// </summary>
        public void Initialize(string productName, string version, ILicensePersister licensePersister)
        {
            _LicenseFile = new LicenseFile { Persister = licensePersister };
            _LicenseActivationTracker = licensePersister is LicensePersisterDatabase
                ? new DbLicenseActivationTracker(_Name)
                : new FileLicenseActivationTracker();
            try
            {
                // The persister must load before its License is read and handed to the licence
                // file.
                licensePersister.Load();
                _LicenseFile.License = licensePersister.License;
                // The tracker loads after the licence so ImportSerialNumberFromFile can use both.
                _LicenseActivationTracker.Load();
                ImportSerialNumberFromFile();
            }
            catch (Exception)
            {

            }

            // Exceptions above are swallowed, so ValidateLicense runs even when nothing loaded.
            ValidateLicense();
            IsInitialized = true;
        }

        private void ImportSerialNumberFromFile()
        {
            // import the serial.txt only if there is no license
            if (string.IsNullOrEmpty(SerialNumber))
            {
                StoreSerialNumberFromFile();
                // A serial found in serial.txt is registered with a blank user and organization
                // and then activated, online unless the key is offline.
                if (!string.IsNullOrEmpty(SerialNumberFromFile))
                {
                    Register(new LicenseKeyRegistrationModel { Key = SerialNumberFromFile, Organization = "", User = "" });
                    ActivateLicense(string.Empty);
                }
            }
        }

        private void StoreSerialNumberFromFile()
        {
            // Reset first so a missing file leaves null rather than a serial from an earlier call.
            SerialNumberFromFile = null;
            if (File.Exists(SerialFilePath))
            {
                string serialRaw = null;
                using (var stream = CPStreamReader.Create(SerialFilePath))
                {
                    // Only the first line is used; an empty file gives an empty string, which the
                    // caller skips.
                    serialRaw = stream.ReadLine() ?? string.Empty;
                }
                SerialNumberFromFile = serialRaw.Trim() ?? null;
            }
        }

        public void InitializeClientLicense(License serverLicense, string licenseActivationTrackerClientFilePath = null)
        {
            _LicenseFile = new LicenseFile();
            // The server's licence is used as is, with no load from disk.
            _LicenseFile.License = serverLicense;
            ValidateLicense();
            // Set before the tracker loads, so a tracker failure below still leaves the manager
            // marked initialized.
            IsInitialized= true;

            // Without a path no client tracker exists, and the client activation members can't be
            // used.
            if (String.IsNullOrEmpty(licenseActivationTrackerClientFilePath)) return;

            // Load client license state
            _LicenseActivationTrackerClient = new LicenseActivationTrackerClient();
            try
            {
                _LicenseActivationTrackerClient.Load(licenseActivationTrackerClientFilePath);
                // Binds the loaded activations to the server licence; any load or bind failure is
                // rethrown as a LicenseException.
                _LicenseActivationTrackerClient.SetLicense(serverLicense);
            }
            catch (Exception ex)
            {
                throw new LicenseException(Localization.Localizable.Messages.CouldNotGenerateClientLicenseActivation.Text, ex);
            }
        }

        public bool IsClientActivated
        {
            get
            {
                // Both must be activated: the server licence and this serial's client activation
                // in the tracker.
                LicenseTrackerClientActivation activation = _LicenseActivationTrackerClient.GetActivation(SerialNumber);
                if (!_LicenseFile.License.IsActivated) return false;
                if (!activation.IsActivated) return false;
                return true;
            }
        }

        public void ActivateClientOnline()
        {
            try
            {
                LicenseTrackerClientActivation activation = _LicenseActivationTrackerClient.GetActivation(SerialNumber);
                var proxy = new LicenseClient();
                // The activation's stored context identifies the client machine to the server.
                var activationResult = proxy.ActivateClient(activation.LicenseContext);

                if (activationResult.IsValid)
                {
                    Organization organization = proxy.GetOrganization(activation.LicenseContext.SerialNumber);
                    // A valid activation with no organization for the serial is reported as
                    // needing no activation.
                    if (organization == null)
                    {
                        throw new LicenseException(Localization.Localizable.Strings.NoActivationNeeded);
                    }

                    // The organization id is stored with the activation before it is marked active
                    // and saved.
                    activation.Organization = organization.OrganizationId;
                    activation.IsActivated = true;
                    _LicenseActivationTrackerClient.Save();
                }
                else
                {
                    throw new LicenseException(Localization.Localizable.Strings.InvalidLicenseError + " " + activationResult.Message);
                }
            }
            catch (LicenseException licEx)
            {
                throw licEx;
            }
            catch (Exception ex)
            {
                // Unexpected errors become a LicenseException with the original message appended;
                // the inner exception isn't kept.
                throw new LicenseException(Localization.Localizable.Strings.ActivatingError + " " + ex.Message);
            }
        }



        public void DeactivateClient()
        {
            LicenseTrackerClientActivation activation = _LicenseActivationTrackerClient.GetActivation(SerialNumber);

            // Nothing is tracked for this serial, so there is nothing to deactivate.
            if (activation == null)
                return;

            // activation code, only reset license is active
            if (!string.IsNullOrEmpty(activation.ActivationCode))
            {
                // Code-activated clients are released locally with no server call.
                activation.IsActivated = false;
                _LicenseActivationTrackerClient.Save();
                return;
            }

            // need to contact server

            try
            {
                var proxy = new LicenseClient();
                var deactivationResult = proxy.DeactivateClient(activation.LicenseContext);

                if (deactivationResult.IsValid)
                {
                    Organization organization = proxy.GetOrganization(activation.LicenseContext.SerialNumber);
                    if (organization == null)
                    {
                        throw new LicenseException(Localization.Localizable.Strings.NoActivationNeeded);
                    }

                    // The organization id, not the serial, selects which activations are reset;
                    // every tracked activation under that organization is turned off.
                    var serial = organization.OrganizationId;
                    IEnumerable<LicenseTrackerClientActivation> activations = _LicenseActivationTrackerClient.GetActivations(serial);
                    foreach (LicenseTrackerClientActivation currentActivation in activations)
                    {
                        currentActivation.IsActivated = false;
                    }
                    _LicenseActivationTrackerClient.Save();
                }
                else
                {
                    throw new LicenseException(Localization.Localizable.Strings.InvalidLicenseError + " " + deactivationResult.Message);
                }
            }
            catch (LicenseException licEx)
            {
                throw licEx;
            }
            catch (Exception ex)
            {
                throw new LicenseException(Localization.Localizable.Strings.ActivatingError + " " + ex.Message);
            }
            finally
            {
              // Runs on every path past the early returns, so this activation ends deactivated and
              // saved even when the server call threw.
              activation.IsActivated = false;
              _LicenseActivationTrackerClient.Save();
            }
        }

        public string GetClientActivationHashCode()
        {
            // Hash of this serial's client activation; needs the client tracker loaded.
            return _LicenseActivationTrackerClient.GetActivation(SerialNumber).GetHash();
        }

        /// <summary>
        /// Activate Selmerel Client without license key
        /// </summary>
        public bool ActivateClientActivationCode(string code)
        {
            // Saves only when the code is accepted; a rejected code leaves the tracker file
            // unchanged and returns false.
            if (_LicenseActivationTrackerClient.GetActivation(SerialNumber).ActivateOffline(code))
            {
                _LicenseActivationTrackerClient.Save();
                return true;
            }

            return false;
        }

        public void ActivateClientNoOrg()
        {
            // Activates the client without an organization and saves it at once.
            _LicenseActivationTrackerClient.GetActivation(SerialNumber).ActivateNoOrg();
            _LicenseActivationTrackerClient.Save();
        }

        public bool IsFeatureEnabled(string featureName)
        {
            // An expired licence disables every feature, whatever the licence file lists.
            if (IsExpired())
            {
                return false;
            }

            return _LicenseFile.IsFeatureEnabled(featureName);
        }

        /// <summary>
        /// True when the licence holds a feature list, which only a key sets.
        /// </summary>
        public bool HasCustomFeatures()
        {
            return _LicenseFile.License.Features.Count > 0;
        }

        /// <summary>
        /// This licence has no period after its expiration date: once that date passes it is
        /// expired outright (see IsExpired), never soft-expired.
        /// </summary>
        public bool IsSoftExpired()
        {
            return false;
        }

        public void SetNewUsageId(string newUsageId)
        {
            // do nothing
            return;
        }

        public void SetPackage(string packageName)
        {
            // Resolves the name through the factory with this manager, sets the global QA flag,
            // and stores the resolved package's own name, which can differ from the one requested.
            CurrentPackage = new PackageFactory(this).GetPackageByName(packageName);
            JaldaLinContext.IsQaPackage = CurrentPackage is PackageQA;
            PackageName = CurrentPackage.PackageName;
        }

        public void ValidateLicense()
        {
            // Cases are tried in order and the first match wins: a debug run without a test
            // licence or time override is unrestricted as Experimental.
            if (JaldaLinContext.IsDebug && !JaldaLinContext.IsTestLicense && !OverrideSystemTime)
            {
                Status = LicenseStatus.Unrestricted;
                PackageName = "Experimental";
            }
            else if (_LicenseFile.IsSettingsEnabled(LicenseFileSetting.IsTrial) && !IsExpired())  // package standard
            {
                // A trial setting that hasn't expired gives a full trial with the licence's own
                // package.
                Status = LicenseStatus.UnrestrictedTrial;
                var packageList = GetPackageList().ToList();
                PackageName = packageList[_LicenseFile.License.PackageIndex].PackageName;
            }
            else if (_LicenseFile.IsSettingsEnabled(LicenseFileSetting.IsRestrictedTrial) && !IsExpired())  // package premium
            {
                // A restricted-trial setting keeps the licence's package but limits records to
                // 300.
                Status = LicenseStatus.RestrictedTrial;
                var packageList = GetPackageList().ToList();
                PackageName = packageList[_LicenseFile.License.PackageIndex].PackageName;
            }
            else if (_LicenseFile.License.TrialPeriod != DateTime.MinValue && _LicenseFile.License.TrialPeriod >= Now)
            {
                // A trial date still in the future gives a restricted trial under the Trial
                // package; for example, a TrialPeriod of tomorrow lands here even if
                // ExpirationDate has passed.
                Status = LicenseStatus.RestrictedTrial;
                PackageName = "Trial";
            }

            else if (string.IsNullOrEmpty(SerialNumber))
            {
                // No key at all means unregistered, and this is checked before expiry.
                Status = LicenseStatus.Unregistered;
                PackageName = "Unlicensed";
            }
            else if (IsExpired())
            {
                Status = LicenseStatus.Expired;
                PackageName = "Unlicensed";
            }
            else
            {
                // A registered, unexpired key is unrestricted, with the package its index selects.
                Status = LicenseStatus.Unrestricted;
                var packageList = GetPackageList().ToList();
                PackageName = packageList[_LicenseFile.License.PackageIndex].PackageName;
            }

            // Every branch ends here, so the current package always follows the chosen package
            // name.
            SetPackage(PackageName);
        }

        public bool IsExpired()
        {
            var license = _LicenseFile.License;
            // Unset trial and grace dates are DateTime.MinValue and are skipped. For example, a
            // grace date of yesterday makes the licence expired even when ExpirationDate is a year
            // away.
            if (license.TrialPeriod.Date != DateTime.MinValue.Date && license.TrialPeriod < Now)
                return true;

            if (license.GracePeriod.Date != DateTime.MinValue.Date && license.GracePeriod < Now)
                return true;

            // ExpirationDate has no unset check, so a licence left at DateTime.MinValue always
            // counts as expired.
            if (license.ExpirationDate < Now)
                return true;

            return false;
        }

        public bool RegisterOnline(LicenseKeyRegistrationModel registration)
        {
            var proxy = new LicenseClient();
            // Registration and online activation run back to back; either failure throws, so true
            // means both succeeded.
            Register(registration);
            ActivateLicense(string.Empty);

            return true;
        }

        public void Register(LicenseKeyRegistrationModel registration)
        {
            License oldLicense = null;
            // An activated licence is kept aside and cleared, so a bad key can restore it and a
            // good one can release it on the server.
            if (IsActivated)
            {
                oldLicense = _LicenseFile.License;
                _LicenseFile.ClearKey();
            }

            // The tracker supplies the expiration date handed to SetKey for this key.
            DateTime licenseExpirationDate = _LicenseActivationTracker.GetDate(registration.Key);
            // SetKey returns false for a key it rejects, which takes the restore branch below.
            if (_LicenseFile.SetKey(registration.Key, licenseExpirationDate))
            {
                // The grace period is set before validation so ValidateLicense sees the new key's
                // dates.
                SetUnactivatedGracePeriod();
                ValidateLicense();
                _LicenseFile.License.Username = registration.User;
                _LicenseFile.License.Organization = registration.Organization;
                _LicenseFile.License.MachineName = GetMachineName();
                // Clearing the trial date keeps ValidateLicense's trial-date branch from applying
                // to the registered key later.
                _LicenseFile.License.TrialPeriod = DateTime.MinValue;
                _LicenseFile.Save();
                // Overrides the status ValidateLicense chose above; PackageName keeps that call's
                // result.
                Status = LicenseStatus.Unrestricted;

                // Recorded with the clock time, not Now, so the time override doesn't apply here.
                _LicenseActivationTracker.AddKey(registration.Key, DateTime.Now);
                _LicenseActivationTracker.Save();
                if (oldLicense != null)
                {
                    // The old licence is released on the server only after the new one is saved.
                    var proxy = new LicenseClient();
                    proxy.Deactivate(oldLicense);
                }
            }
            else
            {
                if (oldLicense != null)
                {
                    _LicenseFile.License = oldLicense;
                    _LicenseFile.Save();
                }
                else
                {
                    // With nothing to restore, the manager is left marked invalid; either way an
                    // InvalidKey LicensingException follows.
                    Status = LicenseStatus.InvalidLicense;
                }

                throw new LicensingException(Localization.Localizable.Strings.InvalidKey);
            }
        }

        private void SetUnactivatedGracePeriod()
        {
            // A key already past its expiration gets no grace period and keeps its trial and
            // activation state.
            if (_LicenseFile.License.ExpirationDate < Now)
            {
                _LicenseFile.License.GracePeriod = DateTime.MinValue;
                return;
            }

            _LicenseFile.License.TrialPeriod = DateTime.MinValue;
            _LicenseFile.License.IsActivated = false;
            // An existing grace period is kept, so registering again doesn't extend it.
            if (_LicenseFile.License.GracePeriod == DateTime.MinValue)
            {
                // Grace ends 14 days from Now, capped at expiration: with Now on day 0 and
                // expiration on day 10 it ends on day 10, and with expiration on day 30 it ends on
                // day 14.
                var gracePeriod = Now.AddDays(GRACE_PERIOD_DAYS);
                if (gracePeriod > _LicenseFile.License.ExpirationDate)
                    gracePeriod = _LicenseFile.License.ExpirationDate;
                _LicenseFile.License.GracePeriod = gracePeriod;
            }
        }

        public static string GetMachineName()
        {
            // Tries COMPUTERNAME, then HOSTNAME; with neither set the result is null.
            return Environment.GetEnvironmentVariable("COMPUTERNAME") ?? Environment.GetEnvironmentVariable("HOSTNAME");
        }

        public int GetClientLimit()
        {
            return _LicenseFile.License.ClientLimit;
        }

        /// <summary>
        /// Login names keyed by themselves; adding a duplicate or removing an absent name does
        /// nothing.
        /// </summary>
        private Dictionary<string, string> EnabledUsers { get; set; } = new Dictionary<string, string>();

        public void AddLogin(string userName)
        {
            if (!EnabledUsers.ContainsKey(userName))
            {
                EnabledUsers.Add(userName, userName);
            }

        }

        public void RemoveLogin(string userName)
        {
            if (EnabledUsers.ContainsKey(userName))
            {
                EnabledUsers.Remove(userName);
            }
        }
    }
}
