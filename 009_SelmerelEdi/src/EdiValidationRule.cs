using System;
using System.Collections.Generic;
using System.Xml.Serialization;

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

		public override string ToString()
		{
			return RuleText;
		}
	}
}
