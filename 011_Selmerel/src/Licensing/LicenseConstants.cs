/*
 * Licence server base address used by LicenseClient and connectivity checks.
 */
using Selmerel.Core;

namespace Selmerel.Licensing
{
	public class LicenseConstants
	{
		public const string LicenseURL = "https://licensing2.vendor.example";
	}
}
