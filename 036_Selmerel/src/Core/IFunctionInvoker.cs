/*
 * Invokes a function with any number of arguments and returns its result as an object.
 */
namespace Selmerel.Core
{
	public interface IFunctionInvoker
	{
		object Invoke(params object[] parameters);
	}
}
