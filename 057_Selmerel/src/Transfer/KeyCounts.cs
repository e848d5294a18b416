/*
 * Holds row counts for a candidate key and derives ratios from them; when TotalCount is zero, each
 * ratio is NaN.
 */
namespace Selmerel.Transfer
{
	public class KeyCounts
	{
		public int TotalCount { get; set; }

		public int MatchingCount { get; set; }

		public int NullCount { get; set; }

		public bool IsMatch => MatchingCount + NullCount == TotalCount;

		public double MatchingPercentage => (double)MatchingCount / TotalCount;

		public double NullPercentage => (double)NullCount / TotalCount;

		public double DuplicatePercentage => (double)(TotalCount - DistinctCount) / TotalCount;

		public int DistinctCount { get; set; }

		public KeyCounts()
		{
		}

		public static readonly KeyCounts Empty = new KeyCounts();
	}
}
