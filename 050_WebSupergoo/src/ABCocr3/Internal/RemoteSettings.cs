using System;

namespace WebSupergoo.ABCocr3.Internal
{
    /// <summary>
    /// Provides settings wrapper for remote access.
    /// </summary>
    class RemoteSettings : IRemoteSettings
    {
        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RemoteSettings()
        {
        }
        #endregion

        #region IRemoteSettings Members

        /// <summary>
        /// Gets the license type.
        /// </summary>
        public LicenseType LicenseType
        {
            // The native integer is cast straight to LicenseType with no range check.
            get { return (LicenseType)NSettings.LicenseType; }
        }

        /// <summary>
        /// Gets the license string
        /// </summary>
        public string LicenseDescription
        {
            get { return NSettings.License; }
        }

        /// <summary>
        /// Gets the license name.
        /// </summary>
        public string Licensee
        {
            get { return NSettings.Licensee; }
        }

        /// <summary>
        /// Returns the library version number
        /// </summary>
        public int Version
        {
            get { return NSettings.Version; }
        }

        /// <summary>
        /// Gets the version number of the OCR engine
        /// </summary>
        public string TessVersion
        {
            get { return NSettings.TessVersion; }
        }

        /// <summary>
        /// Registers the current license to use it on computers with only restricted access.
        /// </summary>
        public void Register()
        {
            NSettings.Register();
        }

        /// <summary>
        /// Gets the registration key for the current license.
        /// </summary>
        public string Key
        {
            get { return NSettings.Key; }
        }

        /// <summary>
        /// Installs a normal license.
        /// </summary>
        /// <remarks>For advanced user. Use <see cref="XSettings.AdoptLicense"/> if possible.</remarks>
        public bool InstallLicense(string License)
        {
            // Success requires both the install and the licence valid afterwards.
            return NSettings.InstallLicense(License, false) && NSettings.LicenseValid;
        }

        /// <summary>
        /// Installs a Redistribution License.
        /// </summary>
        /// <remarks>For advanced user. Use <see cref="XSettings.AdoptLicense"/> if possible.</remarks>
        public bool InstallRedistributionLicense(string License)
        {
            // This makes exactly the same call as InstallLicense.
            return NSettings.InstallLicense(License, false) && NSettings.LicenseValid;
        }

        /// <summary>
        /// Installs a trial license.
        /// </summary>
        /// <remarks>For advanced user. Use <see cref="XSettings.AdoptLicense"/> if possible.</remarks>
        public bool InstallTrialLicense(string RegistrationName)
        {
            return NSettings.InstallTrialLicense(RegistrationName) && NSettings.LicenseValid;
        }

        /// <summary>
        /// Installs a system license. The current lcense will be replaced with this one.
        /// </summary>
        /// <remarks>For advanced user. Use <see cref="XSettings.AdoptLicense"/> if possible.</remarks>
        public bool InstallSystemLicense(string License)
        {
            // The system install reports only the native result; validity is not checked
            // afterwards.
            return NSettings.InstallLicense(License, true);
        }

        /// <summary>
        /// Gets current valid state of license.
        /// </summary>
        public bool LicenseValid
        {
            get { return NSettings.LicenseValid; }
        }

        /// <summary>
        /// Deletes a file, ensures success
        /// </summary>
        public bool DeleteFile(string FileName)
        {
            return NSettings.DeleteFile(FileName);
        }

        #endregion
    }
}
