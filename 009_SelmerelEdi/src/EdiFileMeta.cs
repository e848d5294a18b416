using System;

namespace Selmerel.Edi
{
	/// <summary>
	/// This refers to an EDI  file meta. It saves the information about the
	///: Start of Interchange
	/// : Functional Group
	/// : Transaction Set segments
	/// : Closing &amp; Header
	/// </summary>
	[Serializable]
	public class EdiFileMeta : EdiComposite
	{
		public EdiSegmentRef TransactionSegment { get; set; }

		public EdiSegmentRef StartInterchange { get; set; }

		public EdiSegmentRef StartFunctionalGroup { get; set; }

		public EdiSegmentRef EndInterchange { get; set; }

		public EdiSegmentRef EndFunctionalGroup { get; set; }

		/// <summary>
		/// Compares by exact, case-sensitive string equality with the provider's names; anything
		/// else, including the transaction segment, returns null.
		/// </summary>
		public EdiSegmentRef GetSegment(string name, IEdiDialectProvider provider)
		{
			if (name == provider.StartInterchange)
			{
				return StartInterchange;
			}

			if (name == provider.StartFunctionGroup)
			{
				return StartFunctionalGroup;
			}

			if (name == provider.EndFunctionGroup)
			{
				return EndFunctionalGroup;
			}

			if (name == provider.EndInterchange)
			{
				return EndInterchange;
			}

			return null;
		}
	}
}
