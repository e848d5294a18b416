/*
 * Activates the license held by an ILicensePersister, either online through LicenseClient or
 * offline with an activation code. On success it saves the license and creates a cloud
 * organization for it if none exists yet. Both paths read the license through the persister on
 * every access and share CreateOrganizationOnCloud, and failures surface as LicenseException.
 */
using System;

using Selmerel.Core;

using Selmerel.DataContracts.Licensing;
using Selmerel.Licensing.Client;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Licensing
{
    public class LicenseActivator
    {
        private readonly ILicensePersister _licensePersister;
        private readonly Action _clearKey;

        private License _license => _licensePersister.License;
        public LicenseActivator(ILicensePersister licensePersister, Action clearKey)
        {
            _licensePersister = licensePersister;
            _clearKey = clearKey;
        }

        /// <summary>
        /// Returns Unrestricted only when the server accepts the license; a rejection invokes the
        /// clearKey callback, if one was given, before throwing. The save and cloud steps also run
        /// inside the try, so a failing cloud step still throws after the activated license has
        /// been saved.
        /// </summary>
        public LicenseStatus ActivateOnline()
        {
            try
            {
                var licenseClinet = new LicenseClient();
                var result = licenseClinet.Activate(_license);
                if (result.IsValid)
                {
                    _license.ActivateKey();
                    _licensePersister.Save();
                    CreateOrganizationOnCloud();
                    return LicenseStatus.Unrestricted;
                }

                _clearKey?.Invoke();

                throw new LicenseException(Strings.ActivatingErrorNoContact + " " + result.Message);
            }
            catch (LicenseException)
            {
                // Rethrowing keeps the rejection message, and any LicenseException from the
                // client, from being wrapped by the general handler below.
                throw;
            }
            catch (Exception e)
            {
                if (!HttpCallClient.CheckInternetConnectivity("https://license-server.example"))
                {
                    throw new LicenseException(string.Format(Strings.LicenseNoInternetConnection, JaldaLinContext.ApplicationName), e);
                }
                throw new LicenseException(Strings.ActivatingError, e);
            }
        }

        public void ActivateActivationCode(string activationCode)
        {
            if (_license.ActivateOffline(activationCode))
            {
                _licensePersister.Save();
                CreateOrganizationOnCloud();
            }
            else
            {
                throw new LicenseException(Strings.ActivatingOfflineError);
            }
        }

        private void CreateOrganizationOnCloud()
        {
            if (_license.IsRemoteOrganizationCreated) return;
            var cloudClient = new LicenseCloudOrganizationClient();
            cloudClient.CreateOrganization(_license, _licensePersister);
        }
    }
}
