/*
 * Dictionary of certificates keyed by Domain and built from a list; a null list gives an empty
 * store.
 */
using System.Collections.Generic;

namespace Selmerel.Core
{
	public class ClientCertificateStore : Dictionary<string, ClientCertificate>
	{
		public ClientCertificateStore(ClientCertificateList list)
		{
			list?.ForEach(SafeAdd);
		}

		private void SafeAdd(ClientCertificate certificate)
		{
			// Duplicate domains are skipped, so the first certificate per domain is kept.
			if(ContainsKey(certificate.Domain))
				return;

			Add(certificate.Domain, certificate);
		}
	}
}
