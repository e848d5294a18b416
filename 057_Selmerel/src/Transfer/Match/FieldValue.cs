/*
 * Holds one engine field's value, its alternate spellings (the list is created on first read, so
 * reading it never yields null) and its q-grams.
 */
using System.Collections.Generic;

namespace Selmerel.Transfer.Match
{
	internal class FieldValue
	{
		private List<string> _alternates;

		public string Value { get; set; }
		public List<string> Alternates { get => _alternates ?? (_alternates = new List<string>()); set => _alternates = value; }
		public string[] Qgrams { get; set;  }
	}
}
