/*
 * Exposes a read-only description string.
 */
namespace Selmerel.Core
{
	public interface IDescribeable
	{
		string Description { get; }
	}
}
