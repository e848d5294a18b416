/*
 * Checks a server's certificate chain for a Rebex TLS connection against the expected common name,
 * using no extra validation options. A valid chain is accepted. An invalid chain is accepted only
 * when AcceptIfCertificateNotAuthenticated is set, which defaults to false; otherwise the result
 * is Other.
 */
using Rebex.Security.Certificates;

namespace Selmerel.Transfer.Workflow
{
    public class CustomVerifier : Rebex.Net.ICertificateVerifier
    {
        public bool AcceptIfCertificateNotAuthenticated { get; set; } = false;
        public Rebex.Net.TlsCertificateAcceptance Verify(Rebex.Net.TlsSocket socket, string commonName, CertificateChain certChain)
        {
            if (certChain.Validate(commonName, ValidationOptions.None).Valid)
            {
                // if it's valid, we're done
                return Rebex.Net.TlsCertificateAcceptance.Accept;
            }
            else
            {
                if (AcceptIfCertificateNotAuthenticated)
                    return Rebex.Net.TlsCertificateAcceptance.Accept;
                return Rebex.Net.TlsCertificateAcceptance.Other;
            }
        }
    }
}
