/*
 * Base for readers that turn a stored ClientCertificate description into an X509Certificate2, with
 * subclasses reading the protected Certificate.
 */
using System.Security.Cryptography.X509Certificates;

namespace Selmerel.Core
{
	public abstract class ClientCertificateReaderBase : IClientCertificateReader
	{
		protected ClientCertificate Certificate;

		protected ClientCertificateReaderBase(ClientCertificate certificate)
		{
			Certificate = certificate;
		}

		public abstract X509Certificate2 ReadCertificate();
	}
}
