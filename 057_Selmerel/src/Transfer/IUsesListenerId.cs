/*
 * Gets or sets a numeric listener id.
 */
namespace Selmerel.Transfer
{
	public interface IUsesListenerId
	{
		long ListenerId { get; set; }
	}
}
