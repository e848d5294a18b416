/*
 * Holds the EDI delimiters as one-character strings and packs them into, or unpacks them from, a
 * seven-character Separators string. The positions in that string are given by the index
 * constants: element, component, repetition, segment terminator, segment suffix, subcomponent,
 * release indicator. SegmentNameSeparator and UsingSuffixAsTerminator are copied but not packed.
 */
using Selmerel.Core;
using Selmerel.Localization;
namespace Selmerel.Edi;
public class EdiSeparators
{
	internal static readonly int MandatoryStringLength = 7;

	public string ComponentSeparator;

	public const int ComponentSeparatorIndex = 1;

	public string ElementSeparator;

	public const int ElementSeparatorIndex = 0;

	public string RepetitionSeparator;

	public const int RepetitionSeparatorIndex = 2;

	public string SegmentNameSeparator;

	public string SegmentSuffix;

	public const int SegmentSuffixIndex = 4;

	public string SubComponentSeparator;

	public const int SupComponentSeparatorIndex = 5;

	public bool UsingSuffixAsTerminator;

	public string SegmentTerminator { get; set; }

	public const int SegmentTerminatorIndex = 3;

	/// <summary>
	/// Default release indicator, kept unless a source or a Separators value replaces it.
	/// </summary>
	public string ReleaseIndicator = "?";

	public const int ReleaseIndicatorIndex = 6;

	public EdiSeparators()
	{
	}

	public EdiSeparators(EdiSeparators source)
	{
		ComponentSeparator = source.ComponentSeparator;
		ElementSeparator = source.ElementSeparator;
		RepetitionSeparator = source.RepetitionSeparator;
		SegmentNameSeparator = source.SegmentNameSeparator;
		SegmentSuffix = source.SegmentSuffix;
		SegmentTerminator = source.SegmentTerminator;
		ReleaseIndicator = source.ReleaseIndicator;
		SubComponentSeparator = source.SubComponentSeparator;
		UsingSuffixAsTerminator = source.UsingSuffixAsTerminator;
	}

	public string EdifactUnaString => null;

	public string Separators
	{
		get
		{
			// For example, "*", ":", "^", "~", a null suffix, a null subcomponent and "?" pack to
			// "*:^~", then a space, a '\0' and "?".
			char[] array = new char[MandatoryStringLength];
			array[0] = GetSeparator(ElementSeparator);
			array[1] = GetSeparator(ComponentSeparator);
			array[2] = GetSeparator(RepetitionSeparator);
			array[3] = GetSeparator(SegmentTerminator, returnEmptyIfNull: true);
			array[4] = GetSeparator(SegmentSuffix, returnEmptyIfNull: true);
			array[5] = GetSeparator(SubComponentSeparator);
			array[6] = GetSeparator(ReleaseIndicator);
			return new string(array);
		}
		set
		{
			if (value != null)
			{
				if (value.Length != MandatoryStringLength)
				{
					// A null value is ignored; any length other than seven throws before any field
					// is changed.
					throw new CPException(Localizable.Messages.InvalidSeparatorString_SeparatorStringMustBeExactlySevenCharactersContainingElementComponentRepetitionSegmentSeparatorAndSegmentSuffix.Text);
				}
				ElementSeparator = new string(value[0], 1);
				ComponentSeparator = new string(value[1], 1);
				RepetitionSeparator = new string(value[2], 1);
				SegmentTerminator = new string(value[3], 1);
				// A space here means no terminator, undoing the space the getter writes for a null
				// one; a space in the suffix slot stays " ".
				if (SegmentTerminator == " ")
				{
					SegmentTerminator = null;
				}
				SegmentSuffix = new string(value[4], 1);
				SubComponentSeparator = new string(value[5], 1);
				ReleaseIndicator = new string(value[6], 1);
			}
		}
	}

	private char GetSeparator(string separator, bool returnEmptyIfNull = false)
	{
		// CR and LF count as real separators even though they are whitespace. Other null, empty or
		// whitespace values become '\0', or a space in the terminator and suffix slots. Only the
		// first character of a longer string is used.
		if (separator != "\r" && separator != "\n" && string.IsNullOrWhiteSpace(separator))
		{
			if (!returnEmptyIfNull)
			{
				return '\0';
			}
			return ' ';
		}
		return separator[0];
	}
}
