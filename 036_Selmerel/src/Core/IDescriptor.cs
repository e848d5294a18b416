/*
 * Gives the full description of an object as a single string.
 */
namespace Selmerel.Core
{
	public interface IDescriptor
	{
		string GetFullDescription();
	}
}
