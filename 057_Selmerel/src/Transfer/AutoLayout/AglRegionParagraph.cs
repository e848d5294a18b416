namespace Selmerel.Transfer.AutoLayout;

internal class AglRegionParagraph : AglRegion
{
	/// <summary>
	/// Region subtype that IdentifyParagraphs builds from runs of free-text lines.
	/// </summary>
	public AglRegionParagraph(IEnumerable<ReportLineInfo> lines) : base(lines)
	{
	}
}
