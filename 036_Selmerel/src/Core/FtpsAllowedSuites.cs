/*
 * Chooses whether FTPS accepts all cipher suites or only secure ones.
 */
using Selmerel.Core;

namespace Selmerel.Core;

    public enum FtpsAllowedSuites
    {
        [EnumDescription("All Ciphers")]
        AllCiphers,
        [EnumDescription("Secure Only")]
        SecureOnly,
    }
