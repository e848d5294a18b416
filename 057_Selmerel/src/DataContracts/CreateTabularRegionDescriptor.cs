namespace Selmerel.DataContracts;

public record CreateTabularRegionDescriptor
{
	/// <summary>
	/// The name of the collection which is tabularly structured.
	///
	/// E.g., LineItems.
	/// </summary>
	public string? Name { get; set; }

	/// <summary>
	/// Path to the collection's parent object in the mapping tree.
	/// </summary>
	public string? ParentObjectPath { get; set; }

	/// <summary>
	/// Line numbers or ranges of line number from the input file for the start of each row.
	///
	/// Use this if you want to explicitly declare the start of each row in the region. If not set, all values occupying the same columns would be grouped as a row.
	/// </summary>
	public int[]? RowLineNumbers { get; set; }

	/// <summary>
	/// Line numbers or ranges of line number from the input file for the start of each row; and columns per data type.
	///
	/// Use this if you want to explicitly declare the start of each row in the region by how many lines they each have.
	/// </summary>
	public int RowLineCount { get; set; }

	/// <summary>
	/// <c>True</c> if the region should be detected with DPT. Accuracy varies depending on DPT.
	///
	/// If <c>False</c>, <see cref="RowLineNumbers"/> and <see cref="RowLineCount"/> are to be declared.
	/// </summary>
	public bool CreateAutomatically { get; set; }
}
