/*
 * Base for licence activity records: keeps the licence context and copies its serial number at
 * construction.
 */
using Selmerel.Core;

namespace Selmerel.Licensing
{
	public class LicenseActivityBase
	{
		public LicenseActivityBase()
		{
		}

		public LicenseActivityBase(LicenseContext context)
		{
			Context = context;
			SerialNumber = context.SerialNumber;
		}

		[PersistableColumnIgnore]
		public LicenseContext Context { get; set; }

		public virtual string SerialNumber { get; set; }
	}
}
