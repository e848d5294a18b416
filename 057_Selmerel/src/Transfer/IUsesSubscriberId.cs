/*
 * Gets or sets a numeric subscriber id.
 */
namespace Selmerel.Transfer
{
	public interface IUsesSubscriberId
	{
		long SubscriberId { get; set; }
	}
}
