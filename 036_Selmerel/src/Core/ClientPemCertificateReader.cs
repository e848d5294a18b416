/*
 * Loads a certificate file and, when a key file path is set, attaches the private key read from
 * that PEM file. ReadCertificate runs GetCert, then LoadPrivateKeyBytes, then SetPrivateKey, and
 * returns a new certificate rebuilt from a PFX export.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System;
using System.IO;
using System.Linq;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
	public class ClientPemCertificateReader : ClientCertificateReaderBase
	{
		public ClientPemCertificateReader(ClientCertificate certificate) : base(certificate)
		{
		}

		public override X509Certificate2 ReadCertificate()
		{
			var cert = GetCert();
			var keyBytes = LoadPrivateKeyBytes(Certificate.CertificateKeyFilePath);
			// With no key file configured, the certificate is returned without a private key.
			if (keyBytes == null)
				return cert;

			return SetPrivateKey(cert, keyBytes);
		}

		private X509Certificate2 GetCert()
		{
			try
			{
				return new X509Certificate2(Certificate.CertificateFilePath);
			}
			catch (Exception ex)
			{
				throw new Exception(Strings.InvalidCert, ex);
			}
		}

		private X509Certificate2 SetPrivateKey(X509Certificate2 cert, byte[] key)
		{
			// The PFX export and re-import give a certificate that is separate from the original
			// and from rsa, so both of those are disposed before returning.
			var rsa = GetRSA(key);
			// Make new cert w/Private key
			var certWithKey = new X509Certificate2(
				cert.CopyWithPrivateKey(rsa).Export(X509ContentType.Pfx)
			);

			cert.Dispose();
			rsa.Dispose();
			
			return certWithKey;
		}

		private RSA GetRSA(byte[] key)
		{
			var rsa = RSA.Create();

			try
			{
				// Tries the PKCS#1 RSA key format first and falls back to PKCS#8; an error from
				// the second import propagates.
				rsa.ImportRSAPrivateKey(key, out _);
			}
			catch (CryptographicException)
			{
				rsa.ImportPkcs8PrivateKey(key, out _);
			}

			return rsa;
		}
		
		private static byte[] LoadPrivateKeyBytes(string keyFile)
		{
			if (string.IsNullOrWhiteSpace(keyFile))
				return null;
			
			// Drops lines starting with "-", which removes the BEGIN/END markers, and joins the
			// rest as one Base64 body.
			var lines = File.ReadAllLines(keyFile).Where(x => !x.StartsWith("-"));
			return Convert.FromBase64String(string.Join(string.Empty, lines));
		}
	}
}
