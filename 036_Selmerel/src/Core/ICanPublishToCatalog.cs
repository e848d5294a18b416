/*
 * Exposes a read-write flag saying whether the object is published to a catalog.
 */
namespace Selmerel.Core
{
	public interface ICanPublishToCatalog
	{
		bool PublishToCatalog { get; set; }
	}
}
