/*
 * Represents a proposed primary key: the profile attributes that make it up, the entity action it
 * belongs to, and the row counts that decide whether it qualifies.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class CandidatePrimaryKey
{
	public ProfileAttributeList KeyFields { get; set; } = new();
	public KeyCounts Counts { get; set; } = new();

	public CandidatePrimaryKey()
	{
	}

	public FlowDocumentItemAction Entity { get; set; }

	public CandidatePrimaryKey(params ProfileAttribute[] fields)
	{
		KeyFields.AddRange(fields);
	}

		public int NullCount { get; set; }
		public int TotalCount { get; set; }
		public int DistinctCount { get; set; }

	/// <summary>
	/// A key qualifies only with at least one row, at least one non-null value and at least two
	/// distinct values. For example, 10 rows with one distinct value fail.
	/// </summary>
	public bool IsCandidate => TotalCount > 0 && NullCount < TotalCount && DistinctCount > 1;

}
