/*
 * Base for line patterns; XmlInclude lets XmlSerializer handle LinePattern wherever
 * LinePatternBase is declared.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer;

[XmlInclude(typeof(LinePattern))]
public abstract class LinePatternBase
{
	private bool _IsFloatingPattern;
	private bool _IsRegEx;

	public abstract bool IsEmpty { get; }

	public bool IsCaseSensitiveMatch { get; set; }

	public int ApplyToLine { get; set; }

	/// <summary>
	/// Both flag setters call BuildMatchingStructures, so flipping a flag after PatternText is set
	/// still refreshes the cached matcher.
	/// </summary>
	public bool IsRegEx
	{
		get => _IsRegEx;
		set
		{
			_IsRegEx = value;
			BuildMatchingStructures();
		}
	}

	public bool IsFloatingPattern
	{
		get => _IsFloatingPattern;
		set
		{
			_IsFloatingPattern = value;
			BuildMatchingStructures();
		}
	}

	/// <summary>
	/// Defaults to true and, unlike the two flags above, triggers no rebuild.
	/// </summary>
	public bool FloatFields { get; set; } = true;

	public abstract bool IsMatch(IReportReader lines, int applyToIndex);
	public abstract void Verify(VerificationContext context, ReportLayout layout);

	internal virtual void BuildMatchingStructures()
	{
	}
}
