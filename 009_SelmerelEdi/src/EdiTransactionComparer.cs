/*
 * Loose equality rules for EDI transaction ids and versions.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Edi
{
	public static class EdiTransactionComparer
	{
		public static bool AreVersionsEqual(string version1, string version2)
		{
			// For example, "004010" and "4010" both trim to "401", so they are equal.
			return version1 == version2 || version1.Trim('0') == version2.Trim('0');
		}

		public static bool AreTransactionsEqual(string trans1, string trans2)
		{
			var index1 = trans1.IndexOf('_');
			var index2 = trans2.IndexOf('_');

			// For example, "850_A" and "850" both reduce to "850".
			var t1 = index1 >= 0 ? trans1.Left(index1) : trans1;
			var t2 = index2 >= 0 ? trans2.Left(index2) : trans2;

			return t1 == t2;
		}
	}
}
