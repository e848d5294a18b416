/*
 * Holds the application's License and moves it between memory and either an encrypted XML file or
 * an ILicensePersister. Load creates a trial licence on first run. SetKey checks a typed key,
 * decodes it through LicenseKeyNetCore, and copies its package, settings, features, limits and
 * expiry into License. The activation methods compare an offline code built from the key and the
 * machine name. SetKey, SetServerKey and the activation methods do not save, so Save, or ClearKey
 * which saves, must follow to persist a change.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Licensing;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Licensing
{
    public class LicenseFile
    {
        private License _License;

        public License License
        {
            // Created lazily, so Path can be set on it before any file exists.
            get
            {
                if (_License == null)
                {
                    _License = new License();
                }

                return _License;
            }
            set { _License = value; }
        }

        public void Load(string path)
        {
            // Path is set on the current License first, so that a first-run Save knows where to
            // write.
            License.Path = path;
            if (File.Exists(License.Path) == false)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(License.Path));
                CreateTrialLicense();
                Save();
            }
            var s = File.ReadAllText(License.Path);

            var newString = new EncryptedString() { E = s }.Value;

            try
            {
                var writer = new System.IO.StringWriter();
                var serializer = new XmlSerializer(typeof(License));

                using (var reader = new StringReader(newString))
                {
                    // Deserializing produces a new License object, so Path is assigned again
                    // afterwards.
                    License = (License)serializer.Deserialize(reader);
                    License.Path = path;
                }
            }
            catch (Exception)
            {
                // The existing License keeps the path, so a later Save or ClearKey still targets
                // this file.
                License.Path = path;
                throw new LicenseException(Localizable.Messages.LicenseFileInvalid.Text);
            }
        }

        private void CreateTrialLicense()
        {
            // The trial licence lasts 14 days from now, with a limit of one client and tier 5.
            License.TrialPeriod = DateTime.Now.AddDays(14);
            License.ClientLimit = 1;
            License.Tier = 5;
        }

        /// <summary>
        /// When set, Save stores the licence through it instead of writing License.Path.
        /// </summary>
        public ILicensePersister Persister { get; set; }

        public void Save()
        {
            // When a Persister is set, no file is written.
            if (Persister != null)
            {
                Persister.License = License;
                Persister.Save();
                return;
            }

            var writer = new System.IO.StringWriter();
            var serializer = new XmlSerializer(typeof(License));
            using (writer)
            {
                using (var textWriter = new XmlTextWriter(writer))
                {
                    textWriter.Formatting = Formatting.Indented;
                    textWriter.Indentation = 4;
                    serializer.Serialize(textWriter, License);
                }
            }

            EncryptedString es = new EncryptedString() { Value = writer.ToString() };
            File.WriteAllText(License.Path, es.E);
        }

        /// <summary>
        /// Copies the decoded key fields into License and rebuilds the feature dictionary. It
        /// returns true or throws.
        /// </summary>
        public bool SetServerKey(LicenseKeyNetCore licenseKey, DateTime startDate)
        {
            try
            {
                License.PackageIndex = licenseKey.Package;
                License.Settings = licenseKey.Settings;
                License.ClientLimit = licenseKey.ClientLimit;
                License.Tier = licenseKey.Tier;
                BuildDictionary(licenseKey);

                // For time-limited keys, expiry is the start date plus ExpirationTimedDays. A
                // start of MaxValue, which LicenseActivationTracker.GetDate returns for an unknown
                // key, counts from now. For example, 30 timed days registered 10 days ago leaves
                // 20 days. Other keys use the decoded absolute ExpirationDate.
                if (IsSettingsEnabled(LicenseFileSetting.IsTimeLimit))
                {
                    if (startDate == DateTime.MaxValue)
                        License.ExpirationDate = DateTime.Now.AddDays(licenseKey.ExpirationTimedDays);
                    else
                        License.ExpirationDate = startDate.AddDays(licenseKey.ExpirationTimedDays);
                }
                else
                    License.ExpirationDate = licenseKey.ExpirationDate;
            }
            catch (Exception e)
            {
                throw e;
            }
            return true;
        }

        public bool SetKey(string key, DateTime regDate)
        {
            LicenseKeyNetCore licenseKeyRead = new LicenseKeyNetCore();
            // Cleared first, so a key that fails any check leaves License.Key empty.
            License.Key = "";
            // Remove dashes and validate key, Part 1
            string keyNoDash = key.Replace("-", String.Empty);
            // With dashes removed, the last 28 characters are the encoded body and anything before
            // them is the package prefix. A key shorter than 28 characters gives a negative length
            // and throws ArgumentOutOfRangeException.
            string prefixOfKey = keyNoDash.Substring(0, keyNoDash.Length - LicenseKeyNetCore.KEY_LENGTH);
            string restOfKey = keyNoDash.Substring(keyNoDash.Length - LicenseKeyNetCore.KEY_LENGTH);

            // verify prefix
            if (JaldaLinContext.Client.LicenseManager.GetPackageList().Where(p => p.PackagePrefix == prefixOfKey).FirstOrDefault() == null)
                return false;

            // Verify valid characters, Part 2
            if (licenseKeyRead.ValidCharacters(restOfKey) == false)
                return false;

            // Proceed with verifying key
            try
            {
                // ReadKey throws when a check bit does not match, and the exception propagates
                // with Key still empty.
                licenseKeyRead.ReadKey(restOfKey);
                var result = SetServerKey(licenseKeyRead, regDate);
            }
            catch (Exception e) { throw e; }

            // reading license key was successful
            // copy licenser key in to license
            // save handles encrypting
            License.Key = key;
            return true;
        }

        /// <summary>
        /// Resets every licence field except the path, grace period and trial period, then saves
        /// immediately.
        /// </summary>
        public void ClearKey()
        {
            var path = License.Path;
            var gracePeriod = License.GracePeriod;
            var trialPeriod = License.TrialPeriod;
            License = new License();
            License.Path = path;
            License.GracePeriod = gracePeriod;
            License.TrialPeriod = trialPeriod;
            Save();
        }

        public bool ActivateOffline(string key)
        {
            LicenseKeyActivation activationUtility = new LicenseKeyActivation();
            // The expected code is Encrypt(Combine(key, Encrypt(Combine(key, machine)))), so it
            // depends on both the stored key and License.MachineName.
            var hashcode = activationUtility.GenerateHashCode(License.Key, License.MachineName);
            if (activationUtility.GenerateActivationCode(License.Key, hashcode) == key)
            {
                License.ActivationCode = key;
                ActivateKey();
                return true;
            }
            return false;

        }

        /// <summary>
        /// Marks the licence activated and sets the grace and trial periods to MinValue. Nothing is
        /// saved here.
        /// </summary>
        public void ActivateKey()
        {
            License.IsActivated = true;
            License.GracePeriod = DateTime.MinValue;
            License.TrialPeriod = DateTime.MinValue;
        }

        /// <summary>
        /// Indexes Settings by the enum's integer value, so only values 0–15 fall inside a decoded
        /// 16-entry array.
        /// </summary>
        public bool IsSettingsEnabled(LicenseFileSetting setting)
        {
            return License.Settings[(int)setting];
        }

        /// <summary>
        /// A feature name that is absent from the dictionary counts as disabled.
        /// </summary>
        public bool IsFeatureEnabled(string feature)
        {
            var dictionary = License.GetFeatures();
            if (dictionary.ContainsKey(feature) == false)
            {
                return false;
            }
            else
                return dictionary[feature];
        }

        /// <summary>
        /// The mapping is positional: the i-th enum description takes Settings[i] and the i-th
        /// feature group takes Features[i], so reordering either list changes what existing keys
        /// enable. More than 16 descriptions or 40 groups throws IndexOutOfRangeException, and a
        /// repeated name keeps the later value.
        /// </summary>
        private void BuildDictionary(LicenseKeyNetCore _LicenseKey)
        {
            var dictionary = new FeatureList();

            var list = EnumProcessor.GetDescriptions(typeof(LicenseFileSetting));
            for (var i = 0; i < list.Length; i++)
            {
                dictionary[list[i]] = _LicenseKey.Settings[i];
            }

            var featuresGroup = Selmerel.DataContracts.Licensing.LicensedConnectorsNetCore.Instance.FeaturesGroups;
            for (int i = 0; i < featuresGroup.Count; i++)
            {
                dictionary[featuresGroup[i]] = _LicenseKey.Features[i];
            }

            License.SetDictionary(dictionary);
        }
    }
}
