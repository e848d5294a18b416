/*
 * Selects FTPS mode: none, implicit TLS/SSL from connect, or explicit TLS/SSL after negotiation.
 */
using Selmerel.Core;

namespace Selmerel.Core;

    public enum FtpsSecurityType
    {
        [EnumDescription("None")] None,
        [EnumDescription("Implicit Tls Or Ssl")] ImplicitTlsOrSsl,
        [EnumDescription("Explicit Tls Or Ssl")] ExplicitTlsOrSsl,
    }
