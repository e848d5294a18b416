/*
 * Holds the readable and settable count used when committing a cache.
 */
namespace Selmerel.Transfer
{
	public interface ICommitsCache
	{
		int CacheCommitCount { get; set; }
	}
}
