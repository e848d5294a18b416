/*
 * A licence operation bound to a context; Verify reports no messages unless a subclass overrides
 * it.
 */
using Selmerel.Core;

namespace Selmerel.Licensing
{
	public class LicenseOperation : LicenseActivityBase
	{
		public LicenseOperation()
		{
		}

		public LicenseOperation(LicenseContext context) : base(context)
		{ }

		public virtual VerificationMessageList Verify()
		{
			return new VerificationMessageList();
		}
	}
}
