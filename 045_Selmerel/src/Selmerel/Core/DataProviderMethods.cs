/*
 * Declares an empty public class that has no members or behaviour.
 */
namespace Selmerel.Core
{
	public class DataProviderMethods
	{
	}
}
