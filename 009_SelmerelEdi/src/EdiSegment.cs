/*
 * Segment definition whose fixed-length flag is set by the dialect provider, based on the segment
 * name, after the base post-load step of each load.
 */
using System;

namespace Selmerel.Edi
{
	[Serializable]
	public class EdiSegment : EdiNodeMeta
	{
		#region Properties

		public readonly EdiValidationList Validations;

		#endregion

		#region Init

		public EdiSegment()
		{
			Validations = new EdiValidationList();
		}

		#endregion

		#region Overrides

		public override void PerformPostLoad(IEdiDialectProvider provider)
		{
			base.PerformPostLoad(provider);
			IsFixedLength = provider.IsSegmentFixedLength(Name);
        }

		#endregion
	}
}
