using Selmerel.Transfer;

namespace Selmerel.DataContracts;

public record ReportRegionDescriptor
{
	/// <summary>
	/// Name of the region.
	/// </summary>
	public string? Name { get; set; }

	/// <summary>
	/// Path to the region, including all regions that are its supersets relative to the base region (the file root).
	/// </summary>
	public string? Path { get; set; }

	/// <summary>
	/// Path to the parent node for the subject node.
	/// </summary>
	public string? ParentPath { get; set; }

	/// <summary>
	/// Where the region ends: at a <see cref="RegionEndType.LineCount">line</see> or at another <see cref="RegionEndType.RegExPattern">customizable location</see>.
	/// </summary>
	public RegionEndType RegionEndType { get; set; }

	/// <summary>
	/// Whether this region is a collection of records or a hierarchy of values.
	/// </summary>
	public bool IsCollection { get; set; }

	/// <summary>
	/// How many lines form each record up to a depth of 1.
	///
	/// Only applicable if <see cref="RegionEndType"/> is <see cref="RegionEndType.LineCount"/>.
	/// </summary>
	public int LineCount { get; set; }

	/// <summary>
	/// Fields in the region that aren't in a sub-region.
	/// </summary>
	public ReportFieldDescriptor[]? Fields { get; set; }

	/// <summary>
	/// Patterns that match the beginning or the end of a region. Used instead of <see cref="LineCount"/>.
	///
	/// Only applicable if <see cref="RegionEndType"/> is <see cref="RegionEndType.RegExPattern"/>.
	/// </summary>
	public string[]? Patterns { get; set; }

	/// <summary>
	/// Key Value structured child regions of a region.
	/// </summary>
	public ReportRegionDescriptor[]? NestedKeyValueRegions { get; set; }

	/// <summary>
	/// Tabular structured child regions of a region.
	/// </summary>
	public ReportRegionDescriptor[]? NestedTabularRegions { get; set; }
}
