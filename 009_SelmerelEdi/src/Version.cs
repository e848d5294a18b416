using System;
using System.Collections.Generic;

namespace Selmerel.Edi
{
	/// <summary>
	/// One version of a standard as read from its dictionary files: the version number and the
	/// messages, segments, composites and elements defined in it.
	/// </summary>
	[Serializable]
	public class Version
	{
		public string VersionNum { get; set; }

		public EdiMessageList Messages { get; } = new EdiMessageList();

		public EdiSegmentList Segments { get; } = new EdiSegmentList();

		public EdiCompositeElementList CompositeElements { get; } = new EdiCompositeElementList();

		public EdiElementList Elements { get; } = new EdiElementList();

		public List<EdiMessageInfo> MessageDescriptions { get; } = new List<EdiMessageInfo>();

		/// <summary>
		/// Functional area code to its description.
		/// </summary>
		public Dictionary<string, string> FunctionalAreas { get; } = new Dictionary<string, string>();

		public override string ToString()
		{
			return VersionNum;
		}
	}
}
