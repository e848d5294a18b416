using Selmerel.Transfer;

namespace Selmerel.DataContracts;

public record RegionEditOperationDescriptor
{
	/// <see cref="RegionEditOperationType"/>
	public RegionEditOperationType OperationType { get; set; }

	/// <summary>
	/// Intended for <see cref="RegionEditOperationType.Rename"/> operations.
	///
	/// Name all regions with collection/region related names. They are pluraized by convention.
	/// </summary>
	public string? NewName { get; set; }

	/// <summary>
	/// Intended for <see cref="RegionEditOperationType.Resize"/> operations, and only if the <em>subject</em>
	/// <see cref="ReportRegionDescriptor.RegionEndType"/> is <see cref="RegionEndType.LineCount"/>.
	///
	/// The <em>subject</em> regions are indicated by the <c>path</c> query parameter.
	/// </summary>
	/// <remarks>
	/// Each record is a line item(s) in the incoming report collection.
	/// </remarks>
	public int? LineCount { get; set; }

	/// <summary>
	/// Intended for <see cref="RegionEditOperationType.Resize"/> operations, and only if the <em>subject</em>
	/// <see cref="ReportRegionDescriptor.RegionEndType"/> is <see cref="RegionEndType.RegExPattern"/>
	///
	/// <para>The <em>subject</em> regions are indicated by the <c>path</c> query parameter.</para>
	/// </summary>
	/// <remarks>
	/// The pattern must be enclosed in a capture group.
	/// </remarks>
	public RegionEndType? EndType { get; set; }

	/// <summary>
	/// Intended for <see cref="RegionEditOperationType.Redetect"/> operations only.
	///
	/// False only if the region is intended to be a hierarchy of record groups.
	///
	/// The <em>subject</em> regions are indicated by the <c>path</c> query parameter.
	/// </summary>
	public bool? IsCollection { get; set; }
}
