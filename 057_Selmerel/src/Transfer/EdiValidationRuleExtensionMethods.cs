using System.Collections.Generic;
using System.Linq;
using Selmerel.Edi;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Checks a segment syntax rule of the dictionary against the values of one segment record.
	/// </summary>
	public static class EdiValidationRuleExtensionMethods
	{
		/// <summary>
		/// Returns the element references of the segment that break the rule, none when it holds.
		/// Pair: when any element has a value, those without one. Required: when none has a value,
		/// all of them. Exclusion: when more than one has a value, those after the first.
		/// Conditional and Dependency: when the first has a value, the others without one.
		/// ListConditional: when the first has a value and none of the others has, the others.
		/// </summary>
		public static IEnumerable<EdiElementRef> GetViolationElements(this EdiValidationRule rule, EdiSegmentObject segment)
		{
			var nodes = segment.SegmentMeta.Segment.Nodes;
			var elements = rule.ElementNames.Select(name => nodes.GetValueOrDefault(name) as EdiElementRef)
			                           .Where(element => element != null)
			                           .ToList();
			var present = elements.Where(element => segment.GetRawValue(element.Index) != null).ToList();
			var missing = elements.Except(present).ToList();

			if (elements.Count == 0)
			{
				return missing;
			}

			switch (rule.ValidationType)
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

	}
}
