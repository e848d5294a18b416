/*
 * Marks an object that records the id of the process that claimed it.
 */
namespace Selmerel.Core
{
	public interface ICanBeClaimed
	{
		string ClaimedProcessId { get; set; }
	}
}
