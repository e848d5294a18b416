/*
 * Holds a user's settings for one metadata node: how to recognise which redefinition a record
 * carries, and a format for conversion. IsRedefineMatch decodes the record bytes with the given
 * encoding and checks them against either an exact compare value or a regular expression,
 * depending on RedefineMatchType.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Cobol
{
	public class CobolUserAttributes : IVerifiable
	{
		[XmlIgnore]
		public CobolMetaBase Meta => Path?.Meta as CobolMetaObject;

		[XmlIgnore]
		public ObjectPath Path { get; set; }

		public string PathStr { get; set; }

		public RedefineMatchType RedefineMatchType { get; set; } = RedefineMatchType.Value;

	    public int RedefineValueStartPosition { get; set; }

	    public int RedefineValueLength { get; set; }

		public string RedefineCompareValue { get; set; }

		public string RedefineRegularExpression { get; set; }

		public string FormatForConversion { get; set; }

		public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
		}

	    /// <summary>
	    /// Only the compare value counts, so settings that hold just a regular expression are
	    /// treated as empty.
	    /// </summary>
	    public bool IsEmpty()
		{
			return String.IsNullOrEmpty(RedefineCompareValue);
		}

		public bool IsRedefineMatch(byte[] bytes, Encoding encoding)
		{
			if (RedefineMatchType == RedefineMatchType.None)
			{
				// The None mode never matches.
				return false;
			}

			// The whole byte array is decoded; Value mode needs an exact, case-sensitive string
			// match, and any other mode uses Regex.IsMatch, which succeeds on a match anywhere in
			// the text unless the pattern is anchored.
			string value = encoding.GetString(bytes);
			if (RedefineMatchType == RedefineMatchType.Value)
			{
				return value == RedefineCompareValue;
			}

			return Regex.IsMatch(value, RedefineRegularExpression);
		}
	}
}
