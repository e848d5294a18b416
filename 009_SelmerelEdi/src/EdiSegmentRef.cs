/*
 * References a dictionary segment from a message or another segment, carrying position, occurrence
 * and loop-disambiguation data. The resolved segment is neither serialized nor written to XML; the
 * repository restores it through DictionaryItem after loading. While the segment is resolved, the
 * reference exposes the segment's nodes and copies its fixed-length flag.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Edi
{
	[Serializable]
	public class EdiSegmentRef : EdiRefNodeMeta, IDescribeable
	{
		#region Fields

		[XmlAttribute]
		public int Position;

		[NonSerialized]
		private EdiSegment _segment;

		#endregion

		#region Constructors

		public EdiSegmentRef()
		{
		}

		public EdiSegmentRef(TextReader reader) : base(reader)
		{
		}

		public EdiSegmentRef(EdiSegment segment, int maxOccurs = 1)
		{
			Name = segment.Name;
			DictionaryItemName = segment.Name;
			Segment = segment;
			IsFixedLength = segment.IsFixedLength;
			MaxOccurs = maxOccurs;
		}

		#endregion

		#region Overrides

		protected override string Prefix
		{
			get { return "S"; }
		}

		[XmlIgnore]
		public EdiSegment Segment
		{
			get { return _segment; }
			set
			{
				_segment = value;
				if (_segment != null)
					IsFixedLength = _segment.IsFixedLength;
			}
		}

		[XmlIgnore]
		public override EdiNodeList Nodes
		{
			get
			{
				if (Segment != null)
					return Segment.Nodes;
				return base.Nodes;
			}
		}

		[XmlIgnore]
		public override EdiBase DictionaryItem
		{
			get => Segment;
			// Assigning anything other than an EdiSegment throws an InvalidCastException, while
			// null is accepted.
			set => Segment = (EdiSegment)value;
		}

		#endregion

		public bool HasLoopDisambiguation
			=> LoopElementIndex >= 0 && !string.IsNullOrWhiteSpace(LoopElementValue);

		public string LoopElementValue { get; set; }
		public int LoopElementIndex { get; set; }
		string IDescribeable.Description => Segment?.Description;
		
	}
}
