using System;

namespace Selmerel.Core
{
	/// <summary>
	/// Holds a client certificate together with its AS2 record.
	/// </summary>
	[Serializable]
	public class CertificateDTO
	{
		public ClientCertificate ClientCertificate { get; set; }

		public AS2Certificate AS2Certificate { get; set; }
	}
}
