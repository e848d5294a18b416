/*
 * Reports whether the remove-object command is enabled for an object path.
 */
namespace Selmerel.Transfer
{
	public interface IFlowCommandEnabled
	{
		bool RemoveObjectCommandEnabled(string objectPath);
	}
}
