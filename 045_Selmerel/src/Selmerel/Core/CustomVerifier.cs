using Rebex.Net;
using Rebex.Security.Certificates;

namespace Selmerel.Core
{
    /// <summary>
    /// Represents a certificate verifier for custom certificate validation.
    /// </summary>
    public class CustomVerifier : ICertificateVerifier
    {
        /// <summary>
        /// Customer Verifier
        /// Verifies the certificate from SSL Certificate Store
        /// Untrusted certificates are accepted only when AcceptIfCertificateNotAuthenticated is set
        /// </summary>
        public TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certChain)
        {
            if (certChain.Validate(commonName, ValidationOptions.None).Valid)
                return TlsCertificateAcceptance.Accept;

            if (AcceptIfCertificateNotAuthenticated)
                return TlsCertificateAcceptance.Accept;

            return TlsCertificateAcceptance.Other;
        }

        public bool AcceptIfCertificateNotAuthenticated { get; set; } = false;
    }
}
