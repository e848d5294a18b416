namespace Selmerel.Edi
{
	/// <summary>
	/// Segment syntax rule types; the letters are those of the standard's rule notation (P, C, L,
	/// E, R).
	/// </summary>
	public enum EdiValidationType
	{
		Pair,
		Conditional,
		ListConditional,
		Exclusion,
		Required,
		Dependency
	}
}
