/*
 * NextItem is fed each item's index and values, while Value and StopLoop are read-only results.
 */
namespace Selmerel.Core
{
	public interface ICollectionFunction
	{
		object Value { get; }
		bool StopLoop { get; }
		void NextItem(int index, object[] values);
	}
}
