using System.Collections.Generic;

namespace Selmerel.Core
{
	/// <summary>
	/// A named list of ClientCertificate entries.
	/// </summary>
	public class ClientCertificateList : List<ClientCertificate>
	{
		public ClientCertificateList()
		{
		}
	}
}
