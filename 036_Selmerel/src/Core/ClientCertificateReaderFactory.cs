/*
 * Chooses a reader by certificate type: PEM and cer files share the PEM reader, PFX files get
 * their own, and any other type yields null.
 */
namespace Selmerel.Core
{
	public static class ClientCertificateReaderFactory
	{
		public static IClientCertificateReader CreateReader (ClientCertificate certificate)
		{
			return certificate.CertificateType switch 
			{
				ClientCertificateType.PemFile 
					or ClientCertificateType.cerFile => new ClientPemCertificateReader(certificate),
				ClientCertificateType.PfxFile => new ClientPfxCertificateReader(certificate),
				_ => null
			};
		}
	}
}
