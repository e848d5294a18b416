using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Transfer;

namespace Selmerel.Edi
{
	/// <summary>
	/// One syntax rule of a segment: a rule type and the names of the elements it ties together,
	/// e.g. Pair over N101 and N102.
	/// </summary>
	[Serializable]
	public class EdiValidationRule
	{
		[XmlAttribute]
		public EdiValidationType ValidationType { get; set; }

		public List<string> ElementNames { get; set; } = new List<string>();

		/// <summary>
		/// The rule as text, e.g. "Pair(N101, N102)".
		/// </summary>
		public string RuleText => $"{ValidationType}({string.Join(", ", ElementNames)})";

		/// <summary>
		/// Returns the element references of the segment that break the rule, none when it holds.
		/// Pair: when any element has a value, those without one. Required: when none has a value,
		/// all of them. Exclusion: when more than one has a value, those after the first.
		/// Conditional and Dependency: when the first has a value, the others without one.
		/// ListConditional: when the first has a value and none of the others has, the others.
		/// </summary>
		public IEnumerable<EdiElementRef> GetViolationElements(EdiSegmentObject segment)
		{
			var nodes = segment.SegmentMeta.Segment.Nodes;
			var elements = ElementNames.Select(name => nodes.GetValueOrDefault(name) as EdiElementRef)
			                           .Where(element => element != null)
			                           .ToList();
			var present = elements.Where(element => segment.GetRawValue(element.Index) != null).ToList();
			var missing = elements.Except(present).ToList();

			if (elements.Count == 0)
			{
				return missing;
			}

			switch (ValidationType)
			{
				case EdiValidationType.Pair:
					return present.Count > 0 ? missing : new List<EdiElementRef>();
				case EdiValidationType.Required:
					return present.Count == 0 ? elements : new List<EdiElementRef>();
				case EdiValidationType.Exclusion:
					return present.Count > 1 ? present.Skip(1).ToList() : new List<EdiElementRef>();
				case EdiValidationType.Conditional:
				case EdiValidationType.Dependency:
					return present.Contains(elements[0]) ? missing : new List<EdiElementRef>();
				case EdiValidationType.ListConditional:
					return present.Contains(elements[0]) && present.Count == 1
						       ? elements.Skip(1).ToList()
						       : new List<EdiElementRef>();
				default:
					return new List<EdiElementRef>();
			}
		}

		public override string ToString()
		{
			return RuleText;
		}
	}
}
