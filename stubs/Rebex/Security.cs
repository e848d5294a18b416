// Stand-in for the Rebex library (TLS settings of Rebex.Net and Rebex.Security.Certificates), written
// from the calls this product makes. It is not the vendor's code. Rebex.Security.Cryptography is not
// here: the product imports that namespace but calls nothing from it.
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
    public enum TlsCertificateAcceptance
    {
        /// <summary>The certificate is trusted.</summary>
        Accept,
        /// <summary>No decision: the ordinary chain and host-name check decides.</summary>
        Other
    }

    /// <summary>Decides whether a server certificate is trusted.</summary>
    public interface ICertificateVerifier
    {
        TlsCertificateAcceptance Verify(TlsSocket socket, string commonName, CertificateChain certificateChain);
    }

    /// <summary>The secured channel of a session.</summary>
    public class TlsSocket
    {
        private readonly Func<bool> _connected;
        internal TlsSocket(Func<bool> connected) => _connected = connected;
        public bool Connected => _connected();
    }

    /// <summary>Cipher suite set; callers give it as raw bit masks.</summary>
    [Flags]
    public enum TlsCipherSuite : long
    {
        None = 0
    }

    [Flags]
    public enum TlsVersion
    {
        None = 0,
        SSL30 = 1,
        TLS11 = 4
    }

    public class TlsParameters
    {
        public ICertificateVerifier CertificateVerifier { get; set; }
        public TlsCipherSuite AllowedSuites { get; set; }
        public string CommonName { get; set; }
        public TlsVersion Version { get; set; }

        /// <summary>Certificate check for SslStream-based clients: the verifier decides, else the default check.</summary>
        internal static bool Validate(ICertificateVerifier verifier, TlsSocket socket, string host,
            X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (verifier != null && certificate != null)
            {
                var leaf = certificate as X509Certificate2 ?? new X509Certificate2(certificate);
                if (verifier.Verify(socket, host, new CertificateChain(leaf, chain)) == TlsCertificateAcceptance.Accept)
                    return true;
            }
            return errors == SslPolicyErrors.None;
        }
    }
}

namespace Rebex.Security.Certificates
{
    [Flags]
    public enum ValidationOptions
    {
        None = 0
    }

    public class ValidationResult
    {
        internal ValidationResult(bool valid) => Valid = valid;
        public bool Valid { get; }
    }

    /// <summary>A server certificate with the chain it was presented with.</summary>
    public class CertificateChain
    {
        private readonly X509Certificate2 _leaf;
        private readonly X509Chain _presented;

        internal CertificateChain(X509Certificate2 leaf, X509Chain presented)
        {
            _leaf = leaf;
            _presented = presented;
        }

        /// <summary>Valid when the chain builds to a trusted root and the certificate names the server.</summary>
        public ValidationResult Validate(string serverName, ValidationOptions options)
        {
            using var chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            if (_presented != null)
                foreach (var element in _presented.ChainElements)
                    chain.ChainPolicy.ExtraStore.Add(element.Certificate);
            var valid = chain.Build(_leaf) && (string.IsNullOrEmpty(serverName) || _leaf.MatchesHostname(serverName));
            return new ValidationResult(valid);
        }
    }
}
