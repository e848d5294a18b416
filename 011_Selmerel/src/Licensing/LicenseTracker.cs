/*
 * XML-serializable state for LicenseActivationTrackerClient: the machine name and a list of
 * activations, each tied to a serial number and client machine through a context. An activation is
 * switched on either by a matching offline code or directly by ActivateNoOrg.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Licensing
{
    [System.Serializable]
    public class LicenseTrackerClient
    {
        public string MachineName { get; set; }
        public List<LicenseTrackerClientActivation> ClientActivation { get; set; } = new List<LicenseTrackerClientActivation>();
    }

    [System.Serializable]
    public class LicenseTrackerClientActivation
    {
        public LicenseTrackerClientContext LicenseContext { get; set; }
        public long Organization { get; set; }
        public bool IsActivated { get; set; }
        public string ActivationCode { get; set; }

        /// <summary>
        /// Uses the same derivation as LicenseFile.ActivateOffline, but with this context's serial
        /// and client machine name, so the expected code depends on both.
        /// </summary>
        public string GetHash()
        {
            LicenseKeyActivation activationUtility = new LicenseKeyActivation();
            return activationUtility.GenerateHashCode(this.LicenseContext.SerialNumber, this.LicenseContext.ClientMachineName);
        }

        /// <summary>
        /// On a mismatch nothing changes and false is returned.
        /// </summary>
        public bool ActivateOffline(string key)
        {
            var hashcode = this.GetHash();
            LicenseKeyActivation activationUtility = new LicenseKeyActivation();
            if (activationUtility.GenerateActivationCode(this.LicenseContext.SerialNumber, hashcode) == key)
            {
                ActivationCode = key;
                IsActivated = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Activates without storing any ActivationCode.
        /// </summary>
        public void ActivateNoOrg()
        {
            IsActivated = true;
        }

    }

    [System.Serializable]
    public class LicenseTrackerClientContext
    {
        /// <summary>
        /// Parameterless constructor so XmlSerializer can create the object.
        /// </summary>
        public LicenseTrackerClientContext()
        {
        }

        public LicenseTrackerClientContext(License serverLicense, string clientMachineName)
        {
            // The serial is the server licence's full Key, dashes included, which
            // LicenseKeyActivation.Combine needs.
            SerialNumber = serverLicense.Key;
            ClientMachineName = clientMachineName;
        }

        public string SerialNumber { get; set; }
        public string ClientMachineName { get; set; }
    }
}
