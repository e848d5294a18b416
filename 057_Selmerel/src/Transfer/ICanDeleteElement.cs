/*
 * Says whether an element path may be deleted, with a throwOnError flag, and whether its out port
 * is enabled.
 */
namespace Selmerel.Transfer
{
	public interface ICanDeleteElement
	{
		bool CanDeleteElement(string objectPath, bool throwOnError);

        bool IsOutPortEnabled(string objectPath);
	}
}
