/*
 * Fills a License from a parsed key, checks offline activation codes and answers setting and
 * feature queries. SetKey strips dashes, finds the package by key prefix, validates and reads the
 * rest of the key, then passes it to SetServerKey. SetServerKey copies package, settings and
 * limits, builds the feature dictionary and works out the expiration date.
 */
using Selmerel.Core;
using Selmerel.Packaging;

using System;
using System.Linq;

namespace Selmerel.Licensing
{
    public static class LicenseExtensionMethods
    {
        public static void SetServerKey(this License license, LicenseKeyNetCore licenseKey, DateTime startDate)
        {
	        license.PackageIndex = licenseKey.Package;
            license.Settings = licenseKey.Settings;
	        license.ClientLimit = licenseKey.ClientLimit;
            license.Tier = licenseKey.Tier;
	        license.BuildDictionary(licenseKey);
	        if (license.IsSettingsEnabled(LicenseFileSetting.IsTimeLimit))
	        {
		        // DateTime.MaxValue means no start date. A time-limited key of 30 days then
		        // expires 30 days from now; any other startDate expires 30 days after that date.
		        if (startDate == DateTime.MaxValue)
			        license.ExpirationDate = DateTime.Now.AddDays(licenseKey.ExpirationTimedDays);
		        else
			        license.ExpirationDate = startDate.AddDays(licenseKey.ExpirationTimedDays);
	        }
	        else
                license.ExpirationDate = licenseKey.ExpirationDate;
        }

        public static bool SetKey(this License license, ILicenseManager licenseManager, string key, DateTime regDate)
        {
            var licenseKey = new LicenseKeyNetCore();
            // Clearing the key first leaves it empty if any check below rejects the input.
            license.Key = "";

            string strKey = key.Replace("-", string.Empty);
            var package = PackageHelper.GetPackageFromKey(licenseManager, strKey);

            // License key is not valid if there is no package found in the internal Package list
            if (package == null)
                return false;

            // Extract everything except the prefix
            string strKeyTemp = strKey.Substring(package.PackagePrefix.Length);

            if (!licenseKey.ValidCharacters(strKeyTemp))
                return false;

            licenseKey.ReadKey(strKeyTemp);
            license.SetServerKey(licenseKey, regDate);
            license.Key = key;
            // Resetting the flag marks the organization as not yet created remotely for this key;
            // LicensePersister checks the flag before calling the cloud client.
            license.IsRemoteOrganizationCreated = false;

            return true;
        }

        public static bool ActivateOffline(this License license, string key)
        {
            var licenseKeyActivation = new LicenseKeyActivation();

            // The expected code is derived from the stored key and the machine name, so a code
            // made for another machine or key does not match the supplied one.
            string activationCode = licenseKeyActivation.GenerateHashCode(license.Key, license.MachineName);

            if (licenseKeyActivation.GenerateActivationCode(license.Key, activationCode) == key)
            {
                license.ActivationCode = key;

                ActivateKey(license);

                return true;
            }

            return false;
        }

        public static void ActivateKey(this License license)
        {
            license.IsActivated = true;
            // Resetting both periods to DateTime.MinValue leaves an activated license with neither
            // a grace period nor a trial period.
            license.GracePeriod = DateTime.MinValue;
            license.TrialPeriod = DateTime.MinValue;
        }

        public static bool IsSettingsEnabled(this License license, LicenseFileSetting setting)
        {
            // The enum's integer value is used as the index into Settings, so the enum order must
            // match the order of the key's settings.
            return license.Settings[(int)setting];
        }

        public static bool IsFeatureEnabled(this License license, string feature)
        {
            var features = license.GetFeatures();
            // A feature missing from the dictionary counts as disabled rather than throwing.
            return features.ContainsKey(feature) && features[feature];
        }

        /// <summary>
        ///     Assigns the License dictionary using licence presets
        /// </summary>
        static void BuildDictionary(this License license, LicenseKeyNetCore _LicenseKey)
        {
            var features = new FeatureList();
            string[] settingNames = EnumProcessor.GetDescriptions(typeof(LicenseFileSetting));
            var count = settingNames.Length;

            // Enum descriptions are paired with the key's settings by position; for example, the
            // third description takes Settings[2].
            for (var i = 0; i < count; i++)
            {
                features[settingNames[i]] = _LicenseKey.Settings[i];
            }

            var _listOfAddons = new PackageAddons().Addons.Select(i => i.ModuleName).ToList();
            // Addon module names are paired with Features by position in the same way, and a name
            // equal to an earlier key overwrites its value.
            for (int i = 0; i < _listOfAddons.Count; i++)
                features[_listOfAddons[i]] = _LicenseKey.Features[i];

            license.SetDictionary(features);
        }
    }
}
