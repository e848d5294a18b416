/*
 * Matches one report line against a pattern as a regular expression, as fixed-column characters,
 * or as those characters floating to any column. Setting PatternText, IsRegEx or IsFloatingPattern
 * rebuilds the cached matcher, a compiled Regex or an array of non-space characters with their
 * columns. IsMatch(IReportReader, int) picks the mode, and Verify checks the regex and the owning
 * layout's container rules.
 */
using System.Diagnostics;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System.Text.RegularExpressions;

namespace Selmerel.Transfer;

[DebuggerDisplay("{PatternText}")]
public class LinePattern : LinePatternBase
{
	/// <summary>
	/// Pattern characters whose code equals one of these values act as character classes instead of
	/// literals, in IsMatch(char, char) and in GetStr.
	/// </summary>
	public const int Alpha = 195;
	public const int Numeric = 209;
	public const int AlphaNumeric = 198;
	public const int NonBlank = 216;
	public const int Blank = 223;

	public LinePattern()
	{
	}

	/// <summary>
	/// PatternText is assigned last so the final rebuild sees the copied IsRegEx; the earlier flag
	/// setters rebuild against still-empty text.
	/// </summary>
	public LinePattern(LinePattern source)
	{
		LineLength = source.LineLength;
		IsRegEx = source.IsRegEx;
		IsFloatingPattern = source.IsFloatingPattern;
		IsCaseSensitiveMatch = source.IsCaseSensitiveMatch;
		ApplyToLine = source.ApplyToLine;
		PatternText = source.PatternText;
	}

	public int LineLength { get; set; }

	public string PatternText
	{
		get => _PatternText;
		set
		{
			_PatternText = value;

			BuildMatchingStructures();
		}
	}

	/// <summary>
	/// A trimmed text equal to the localized placeholder message counts as empty, as does null or
	/// whitespace.
	/// </summary>
	public override bool IsEmpty =>
		string.IsNullOrWhiteSpace(PatternText) ||
		PatternText.Trim().Equals(Strings.PatternBarDefaultMessage);

	private Regex Regex;
	private string _PatternText = string.Empty;
	private PosChar[] MatchArray;

	internal override void BuildMatchingStructures()
	{
		if (IsRegEx)
			BuildRegex();
		else
			BuidMatchArray();
	}

	/// <summary>
	/// If the trimmed text is not a valid pattern the exception is swallowed and Regex is not
	/// assigned by this call; Verify reports that error.
	/// </summary>
	private void BuildRegex()
	{
		try
		{
			var patternText = PatternText.Trim();

			Regex = new Regex(patternText.Trim(), RegexOptions.Compiled);
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Keeps each non-space character with its column, so spaces are don't-care positions; only ' '
	/// is skipped, not tabs. For example, "AB  12" yields A@0, B@1, 1@4, 2@5.
	/// </summary>
	private void BuidMatchArray()
	{
		if (string.IsNullOrWhiteSpace(PatternText))
		{
			MatchArray = [];
			return;
		}

		var list = new List<PosChar>();

		for (var i = 0; i < PatternText.Length; i++)
		{
			var ch = PatternText[i];
			if (ch == ' ')
				continue;
			list.Add(new PosChar { Position = i, Char = ch });
		}

		MatchArray = list.ToArray();
	}

	/// <summary>
	/// Tries each column where the first pattern character matches, left to right. Example:
	/// MatchArray A@2, B@3 against "-----AB" finds A at 5, so offset is 5 - 2 = 3 and the result is
	/// true. Offset can be negative when the match lies left of the pattern's own columns.
	/// </summary>
	public bool IsFloatingMatch(string line, out int offset)
	{
		offset = 0;

		if (MatchArray == null || MatchArray.Length == 0)
			return false;

		int start = 0;

		while (start < line.Length)
		{
			var MatchIndex = FirstMatchIndex(line, start);

			if (MatchIndex < 0)
				return false; //means no match is found in the whole line

			if (IsFloatingMatch(line, MatchIndex, out offset))
				return true;


			start = MatchIndex + 1;
		}

		return false;
	}

	/// <summary>
	/// Positions ascend and the first one maps to firstMatch, so no shifted index is negative; any
	/// index at or past the line's end fails the match.
	/// </summary>
	public bool IsFloatingMatch(string line, int firstMatch, out int offset)
	{
		offset = 0;

		if (MatchArray == null || MatchArray.Length == 0)
			return false;

		offset = firstMatch - MatchArray[0].Position;

		foreach (var item in MatchArray)
		{
			if (line.Length > item.Position + offset)
			{
				if (IsMatch(line[item.Position + offset], item.Char) == false)
					return false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private int FirstMatchIndex(string line, int startAt)
	{
		var item = MatchArray[0];

		for (int i = startAt; i < line.Length; i++)
		{
			if (IsMatch(line[i], item.Char))
				return i;
		}

		return -1;
	}

	/// <summary>
	/// A missing line never matches. Regex mode takes precedence over floating mode, and only
	/// floating mode writes line.FloatingOffset.
	/// </summary>
	public override bool IsMatch(IReportReader lines, int applyToIndex)
	{
		var line = lines.PeekLine(applyToIndex);

		if (line == null)
			return false;

		if (IsRegEx)
			return IsRegexMatch(line.Text);

		if (IsFloatingPattern)
			return IsFloatingMatch(line.Text, out line.FloatingOffset);

		return IsMatch(line.Text);
	}

	public bool IsMatch(string line)
	{
		if (MatchArray == null || MatchArray.Length == 0)
			return false;

		foreach (var item in MatchArray)
		{
			if (line.Length > item.Position)
			{
				if (IsMatch(line[item.Position], item.Char) == false)
					return false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	public bool IsRegexMatch(string line)
	{
		return Regex is not null && Regex.IsMatch(line);
	}

	/// <summary>
	/// Exact equality wins first, then the class codes, which ignore IsCaseSensitiveMatch; other
	/// characters compare by char.ToUpper only when matching is case-insensitive.
	/// </summary>
	private bool IsMatch(char dataChar, char patternChar)
	{
		if (dataChar == patternChar)
			return true;

		switch ((int)patternChar)
		{
			case Alpha:
				return char.IsLetter(dataChar);

			case Numeric:
				return char.IsDigit(dataChar);

			case AlphaNumeric:
				return char.IsLetterOrDigit(dataChar);

			case Blank:
				return char.IsWhiteSpace(dataChar);

			case NonBlank:
				return !char.IsWhiteSpace(dataChar);
		}

		if (dataChar == patternChar)
			return true;

		if (IsCaseSensitiveMatch)
			return false;

		return char.ToUpper(dataChar) == char.ToUpper(patternChar);
	}

	/// <summary>
	/// Adds one message per broken rule rather than stopping, and the descendant-depth check adds
	/// one for every offending child or referenced layout.
	/// </summary>
	public override void Verify(VerificationContext context, ReportLayout layout)
	{
		string layoutName = layout.Name;

		if (IsRegEx)
		{
			try
			{
				//Here we're trying to initialize a regex. Exception will be thrown if pattern is invalid
				var exp = new Regex(PatternText.Trim());
			}
			catch (Exception ex)
			{
				context.AddMessage(Messages.PatternRegularExpressionP0IsInvalid_P1.Text, PatternText.Trim(), ex.Message);
			}
		}

		if (layout.IsOverlappedContainer && layout.Children.Count == 0 && layout.Referenced.Count == 0)
		{
			context.AddMessage(Messages.RegionP0IsSpecifiedAsOverlappingRegionButContainsNoDescendents_OverlappingRegionsMustContainDescendents.Text,
				layoutName);
		}

		if (layout.IsOverlappedContainer && layout.IsContainer)
		{
			context.AddMessage(Messages.RegionP0IsSpecifiedAsContainerAndOverlapping_ARegionCannotBeMarkedBothOverlappingAndContainer.Text,
				layoutName);
		}

		if (layout.IsContainer && layout.Children.Count == 0 && layout.Referenced.Count == 0)
		{
			context.AddMessage(Messages.RegionP0IsSpecifiedAsContainerRegionButContainsNoDescendents_ContainerRegionsMustContainExactlyOneLevelOfDescendents.Text,
				layoutName);
		}

		if (layout.IsContainer)
		{
			foreach (ReportLayout item in layout.Children)
			{
				if (item.Children.Count > 0 || item.Referenced.Count > 0)
				{
					context.AddMessage(Messages.RegionP0IsSpecifiedAsContainerRegionButContainsMoreThanOneLevelOfDescendants_ContainerRegionsMustContainExactlyOneLevelOfDescendents.Text,
						layoutName);
				}
			}

			foreach (ReportLayout item in layout.Referenced)
			{
				if (item.Children.Count > 0 || item.Referenced.Count > 0)
				{
					context.AddMessage(Messages.RegionP0IsSpecifiedAsContainerRegionButContainsMoreThanOneLevelOfDescendants_ContainerRegionsMustContainExactlyOneLevelOfDescendents.Text,
						layoutName);
				}
			}
		}
	}

	/// <summary>
	/// Run-length encodes PatternText, turning each run of equal characters into one piece from
	/// GetStr. Example: three Numeric characters, two spaces, then "AB" give "[0-9]{3}.+AB". Empty
	/// text yields an empty string.
	/// </summary>
	public string GetRegexForFloating()
	{
		var subPattern = string.Empty;
		char prev = '\0';
		int count = 0;

		string text = PatternText;

		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if (ch == prev)
			{
				count++;
				continue;
			}

			if (count > 0)
			{
				subPattern += GetStr(prev, count);
				prev = ch;
				count = 1;
			}
			else
			{
				prev = ch;
				count = 1; //make it 1 so that the above last line can be executed without condition at the end.
			}
		}

		if (count > 0 && prev != '\0')
			subPattern += GetStr(prev, count);

		return subPattern;
	}

	private string GetStr(char prev, int count)
	{
		string result;

		if (prev == Alpha)
			result = "[A-Za-z]";
		else if (prev == Numeric)
			result = "[0-9]";
		else if (prev == AlphaNumeric)
			result = "[A-Za-z0-9]";
		else if (prev == NonBlank)
			result = @"[\S]";
		else if (prev == Blank)
			result = @"[\s]";
		else if (prev == ' ')
			result = ".";
		else
			result = Regex.Escape(new string(prev, 1));

		if (count > 1)
		{
			if (prev == ' ')
				result += "+";
			else
				result += "{" + count + "}";
		}

		return result;
	}

	private class PosChar
	{
		public char Char;
		public int Position;
	}
}
