namespace Selmerel.Edi
{
	/// <summary>
	/// EDI dialects; the names are the dialect names used by the repositories and providers.
	/// </summary>
	public enum EdiDialects
	{
		X12,
		Edifact,
		HL7
	}
}
