/*
 * Named list type holding AS2Certificate records, used for cached lookups.
 */
using System.Collections.Generic;

namespace Selmerel.Core
{
	public class AS2CertificateList : List<AS2Certificate>
	{
		public AS2CertificateList()
		{
		}
	}
}
