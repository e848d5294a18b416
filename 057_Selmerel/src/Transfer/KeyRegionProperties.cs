/*
 * Describes a key region by its line count, column starts and one LinePattern per pattern line.
 */
namespace Selmerel.Transfer;

public class KeyRegionProperties
{
	public bool IsCollection = false;
	public bool IsMultiColumnRegion;
	public int LineCount;
	public List<LinePattern> Patterns;
	public List<int> RegionColumnStarts;

	public string[] GetPatternLines()
	{
		return Patterns.Select(item => item.PatternText).ToArray();
	}

	/// <summary>
	/// Grows Patterns as needed but never shrinks it; patterns past lines.Length keep their old
	/// text.
	/// </summary>
	public void SetPatternLines(string[] lines)
	{
		for (int i = 0; i < lines.Length; i++)
		{
			if (Patterns.Count < i + 1)
				Patterns.Add(new LinePattern());

			Patterns[i].PatternText = lines[i];
		}
	}
}
