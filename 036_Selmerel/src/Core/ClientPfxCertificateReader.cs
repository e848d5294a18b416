/*
 * Opens a PFX file with its stored password and wraps any load failure in an exception carrying
 * the localized invalid-certificate message.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
	public class ClientPfxCertificateReader : ClientCertificateReaderBase
	{
        public ClientPfxCertificateReader(ClientCertificate certificate) : base(certificate)
        {
        }

		public override X509Certificate2 ReadCertificate()
        {
	        try
	        {
		        return new X509Certificate2(Certificate.CertificateFilePath, Certificate.PfxFilePassword.Value);
	        }
	        catch (Exception ex)
	        {
		        // The original exception is kept as the inner exception.
		        throw new Exception(Strings.InvalidCert, ex);
	        }
        }
    }
}
