/*
 * Holds a certificate file name and password, wrapped by a container whose settings object starts
 * non-null.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class CertificateSettingJSON
    {
        public CertificateSettings CertificateSetting { get; set; } = new();
    }
    public class CertificateSettings
    {
        public String fileName { get; set; }
        public String password { get; set; }

    }
}
