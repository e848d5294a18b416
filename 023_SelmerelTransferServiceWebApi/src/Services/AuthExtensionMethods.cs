/*
 * Parses a numeric id string to long; non-numeric or null input throws.
 */
using Selmerel.Core;

namespace Selmerel.TransferServiceWebApi.Services
{
	public static class AuthExtensionMethods
	{
		public static long ToLong(this string id)
		{
			return long.Parse(id);
		}
	}
}
