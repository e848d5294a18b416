/*
 * Serializable holder pairing an AS2 identifier and URL with a client certificate.
 */
using System;

namespace Selmerel.Core
{
	[Serializable]
	public class AS2
	{
		public string ID { get; set; }

		public string URL { get; set; }

		public ClientCertificate ClientCertificate { get; set; }
	}
}
