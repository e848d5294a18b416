namespace Selmerel.DataContracts;

public record CreateKeyValueRegionDescriptor
{
	/// <summary>
	/// The name of the collection which is key-value structured.
	///
	/// E.g., Header.
	/// </summary>
	public string? Name { get; set; }

	/// <summary>
	/// Path to the collection's parent object in the mapping tree.
	/// </summary>
	public string? ParentObjectPath { get; set; }

	/// <summary>
	/// Sample line number from the input file for the start of the region.
	/// </summary>
	public int StartLineNumber { get; set; }

	/// <summary>
	/// Sample line number from the input file for the end of the region.
	/// </summary>
	public int EndLineNumber { get; set; }
}
