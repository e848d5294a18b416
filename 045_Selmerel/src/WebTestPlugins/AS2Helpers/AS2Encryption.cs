using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace WebTestPlugins.AS2Helpers
{
    /// <summary>
    /// The S/MIME steps of an AS2 message: detached PKCS#7 signatures and PKCS#7 enveloped
    /// (encrypted) data.
    /// </summary>
    public static class AS2Encryption
    {
        /// <summary>
        /// Signs the content with the private key of the PKCS#12 file and returns the detached
        /// signature in DER form.
        /// </summary>
        public static byte[] Sign(byte[] content, string signingCertFilename, string signingCertPassword)
        {
            using var certificate = X509CertificateLoader.LoadPkcs12FromFile(signingCertFilename, signingCertPassword);
            var signedCms = new SignedCms(new ContentInfo(content), detached: true);
            var signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, certificate)
            {
                DigestAlgorithm = new Oid("2.16.840.1.101.3.4.2.1") // SHA-256
            };
            signedCms.ComputeSignature(signer);
            return signedCms.Encode();
        }

        /// <summary>
        /// Encrypts the content for the holder of the recipient certificate, with AES-256 when
        /// algorithm is not given.
        /// </summary>
        public static byte[] Encrypt(byte[] content, string recipientCertFilename, string algorithm = null)
        {
            using var certificate = X509CertificateLoader.LoadCertificateFromFile(recipientCertFilename);
            var oid = algorithm switch
            {
                EncryptionAlgorithm.DES3 => new Oid("1.2.840.113549.3.7"),
                EncryptionAlgorithm.RC2 => new Oid("1.2.840.113549.3.2"),
                _ => new Oid("2.16.840.1.101.3.4.1.42") // AES-256-CBC
            };
            var envelopedCms = new EnvelopedCms(new ContentInfo(content), new AlgorithmIdentifier(oid));
            envelopedCms.Encrypt(new CmsRecipient(certificate));
            return envelopedCms.Encode();
        }

        /// <summary>
        /// Decrypts PKCS#7 enveloped data with the private key of the PKCS#12 file.
        /// </summary>
        public static byte[] Decrypt(byte[] encrypted, string certFilename, string certPassword)
        {
            using var certificate = X509CertificateLoader.LoadPkcs12FromFile(certFilename, certPassword);
            var envelopedCms = new EnvelopedCms();
            envelopedCms.Decode(encrypted);
            envelopedCms.Decrypt(new X509Certificate2Collection(certificate));
            return envelopedCms.ContentInfo.Content;
        }

        /// <summary>
        /// Checks the detached signature of the content against the sender's certificate; throws
        /// a CryptographicException when it does not match.
        /// </summary>
        public static void VerifySign(string content, byte[] signature, string senderCertFilename)
        {
            using var certificate = X509CertificateLoader.LoadCertificateFromFile(senderCertFilename);
            var signedCms = new SignedCms(new ContentInfo(Encoding.ASCII.GetBytes(content)), detached: true);
            signedCms.Decode(signature);
            // Certificates carried in the message are dropped, so only the sender's own
            // certificate can prove the signature.
            foreach (var embedded in signedCms.Certificates)
            {
                signedCms.RemoveCertificate(embedded);
            }
            signedCms.CheckSignature(new X509Certificate2Collection(certificate), verifySignatureOnly: true);
        }
    }
}
